using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    /// <summary>
    /// Asset describing one save file: where it is written, the formats it has been saved in, and
    /// its base container.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/File/Save File Definition SO")]
    public class SaveFileDefinitionSO : SerializedScriptableObject
    {
        public const string EVVOVO_SAVE_FILE_EXTENSION = ".bsf";

        #region INSPECTOR

        /// <summary> File extension of this save file </summary>
        [SerializeField]
        protected string _fileExtension = EVVOVO_SAVE_FILE_EXTENSION;

        /// <summary> filename of the instantiated save file </summary>
        [SerializeField]
        private string _filename;

        [SerializeField]
        private string _directory;

        private FileDataFormat _newFormat;
        [SerializeField, HideInInspector]
        private List<FileDataFormat> _formats = new List<FileDataFormat> { default };

        [SerializeField]
        private SaveContainerDefinitionSO _baseContainer;

        /// <summary>
        /// The last entry in the list is treated as the current format.
        /// </summary>
        private FileDataFormat _currentFormat => _formats[_formats.Count - 1];

        #endregion

        #region PROPERTIES

        // -------------------- PROPERTIES -------------------- //
        /// <summary> File extension of this save file </summary>
        internal virtual string FileExtension => _fileExtension;

        /// <summary> Full filepath of the save file (for instantiated save instances) </summary>
        internal virtual string Filepath => Path.Join(_directory, _filename + _fileExtension);

        /// <summary> Filename of the save file (for instantiated save instances) </summary>
        internal virtual string Filename => _filename;

        /// <summary> Directory of the save file (for instantiated save instances) </summary>
        internal virtual string Directory => _directory;

        /// <summary>
        /// Formats of the save file sorted in an ascending order from highest version to lowest.
        /// </summary>
        internal List<FileDataFormat> Formats => _formats;

        /// <summary>
        /// Last that the save data will be serialized at.
        /// </summary>
        internal FileDataFormat CurrentFormat => _formats[_formats.Count - 1];

        internal SaveContainerDefinitionSO BaseContainer => _baseContainer;

        #endregion

        #region METHODS

        // -------------------- METHODS -------------------- //

        /// <summary>
        /// Gets all the containers in this file.
        /// </summary>
        internal List<SaveContainerDefinitionSO> GetContainers()
        {
            // Initial capacity only; more than 64 containers still fit.
            List<SaveContainerDefinitionSO> containers = new(64);
            GetSubContainers(_baseContainer, containers);
            return containers;

            // Nothing stops cycles, so a container that holds itself, directly or indirectly,
            // recurses until the stack overflows.
            void GetSubContainers(SaveContainerDefinitionSO p_container, List<SaveContainerDefinitionSO> p_output) 
            {
                p_output.Add(p_container);

                foreach (SaveContainerElement element in p_container.GetAllElements())
                {
                    if (element.Type == SaveContainerElement.ElementType.SUBCONTAINER)
                    {
                        GetSubContainers(element.SubContainerDefinition, p_output);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// How data is written in one format version: Odin data format plus whether it is
        /// compressed.
        /// </summary>
        internal struct FileDataFormat
        {
            [SerializeField]
            private bool _compression;

            [SerializeField]
            private DataFormat _dataFormat;

            internal bool Compression => _compression;

            internal DataFormat DataFormat => _dataFormat;
        }
    }
}
