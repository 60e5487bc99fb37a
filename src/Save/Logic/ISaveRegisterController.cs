/*
 * Write side of a save register: values are set by numeric index or by type alone. Runtime
 * registers and containers are created from a definition asset or its string id, and each creation
 * returns a Guid. Save callbacks can be subscribed for all runtime registers or containers, or for
 * one Guid, and there is a separate post-save notification.
 */
#region

using System;

#endregion

namespace ElleLia.Core.Save.Logic
{
    public interface ISaveRegisterController : IRegisterController
    {
        void SetValue<T>(uint p_index, T value, bool p_throwException = true);
        void SetValue<T>(T value, bool p_throwException = true);

        Guid CreateRuntimeRegister(string p_definitionID);
        Guid CreateRuntimeRegister(Data.RegisterDefinitionSO p_definition);

        Guid CreateRuntimeContainer(string p_definitionID);
        Guid CreateRuntimeContainer(Data.SaveContainerDefinitionSO p_definition);
        
        void SubscribeRuntimeRegisterSaveCallback(SaveController.SaveCallback p_callback);
        void SubscribeRuntimeRegisterSaveCallback(Guid p_guid, SaveController.SaveCallback p_callback);
        void SubscribeContainerSaveCallback(SaveController.SaveContainerCallback p_callback);
        void SubscribeContainerSaveCallback(Guid p_guid, SaveController.SaveContainerCallback p_callback);
        void SubscribePostSavedCallback(Action p_callback);
    }

    /// <summary>
    /// Status values a save file can have, from up to date through to failed.
    /// </summary>
    public enum SaveFileStatus
    {
        UP_TO_DATE,
        NOT_UPGRADABLE,
        TO_UPGRADE,
        FAILED
    }
}
