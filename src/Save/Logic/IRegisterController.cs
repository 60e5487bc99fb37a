/*
 * Members shared by the save and load register controllers: the save file name, the definitions,
 * key and type checks by numeric id, and removal of runtime elements by Guid or all at once.
 */
#region

using System;
using ElleLia.Core.Save.Data;
using ElleLia.Helpers;

#endregion

namespace ElleLia.Core.Save.Logic
{
    public interface IRegisterController
    {
        string SaveFileFilename { get; }
        RegisterDefinitionSO Definition { get; }
        RegisterElementsVersionSetDefinition SetDefinition { get; }

        event BoolDelegate OnCanProceed;

        bool ContainsKey<T>(uint p_id);
        bool IsCorrectType<T>(uint p_id);
        
        void RemoveRuntimeElement(Guid p_guid);
        void RemoveAllRuntimeElements();
    }
}
