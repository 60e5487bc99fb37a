/*
 * Read side of a save register: values are fetched by numeric id or by type alone. Load callbacks
 * can be subscribed for runtime registers and for containers, either for all of them or for one
 * Guid, and there is a separate post-load notification.
 */
#region

using System;

#endregion

namespace ElleLia.Core.Save.Logic
{
    public interface ILoadRegisterController : IRegisterController
    {
        /// <summary>
        /// p_throwException defaults to true, so a caller must pass false to turn it off.
        /// </summary>
        T GetValue<T>(uint p_id, bool p_throwException = true);
        T GetValue<T>(bool p_throwException = true);
        
        void SubscribeRuntimeRegisterLoadCallback(SaveController.LoadCallback p_callback);
        void SubscribeRuntimeRegisterLoadCallback(Guid p_guid, SaveController.LoadCallback p_callback);
        void SubscribeContainerLoadCallback(SaveController.LoadContainerCallback p_callback);
        void SubscribeContainerLoadCallback(Guid p_guid, SaveController.LoadContainerCallback p_callback);
        void SubscribePostLoadedCallback(Action p_callback);
    }
}
