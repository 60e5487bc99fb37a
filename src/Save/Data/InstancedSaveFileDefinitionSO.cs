using UnityEngine;
using System;

namespace ElleLia.Core.Save.Data
{
    /// <summary>
    /// Save file definition whose files carry an extra inner extension before the base one.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/File/Instanced Save File Definition SO")]
    public sealed class InstancedSaveFileDefinitionSO : SaveFileDefinitionSO
    {
        /// <summary>
        /// Extension str before .bsf
        /// </summary>
        [SerializeField]
        private string _instancesPreExtensions;

        /// <summary> File extension of this save file </summary>
        internal override string FileExtension => (_instancesPreExtensions.StartsWith('.') ? "" : ".") + _instancesPreExtensions + base.FileExtension; 

        /// <summary>
        /// Turns "_" into spaces and removes the combined extension, for example "My_Save.slot.bsf"
        /// becomes "My Save".
        /// </summary>
        internal string ClearFileName(string p_filename)
        {
            return p_filename.Replace("_", " ").Replace(FileExtension, "");
        }
    }
}
