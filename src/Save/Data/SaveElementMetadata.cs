/*
 * Tree of metadata for saved elements: each node records the data version, the Guids of its
 * definition, of itself and of its owning file element, whether it was created at runtime, and its
 * child nodes. Lookups walk the tree by element Guid.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    internal class SaveElementMetadata
    {
        [OdinSerialize]
        private uint _version;

        [OdinSerialize]
        private Guid _definitionGuid;
        [OdinSerialize]
        private Guid _elementGuid;
        [OdinSerialize]
        private Guid _fileElementGuid;

        [OdinSerialize]
        private bool _runtimeCreated;

        [OdinSerialize]
        private List<SaveElementMetadata> _subElements;

        public uint Version
        {
            get => _version;
            set => _version = value;
        }

        public Guid DefinitionGuid => _definitionGuid;

        public Guid ElementGuid => _elementGuid;

        public Guid FileElementGuid => _fileElementGuid;

        public bool RuntimeCreated => _runtimeCreated;

        public List<SaveElementMetadata> SubElements => _subElements;

        public SaveElementMetadata(uint p_version, Guid p_definitionGuid, bool p_runtimeCreated, Guid p_elementGuid, Guid p_fileElementGuid)
        {
            _version = p_version;
            _definitionGuid = p_definitionGuid;
            _elementGuid = p_elementGuid;
            _fileElementGuid = p_fileElementGuid;
            _runtimeCreated = p_runtimeCreated;
            // Starts with no children, so a lookup on a fresh node checks only itself.
            _subElements = new List<SaveElementMetadata>();
        }

        /// <summary>
        /// Depth-first search: checks this node, then each child's whole subtree in order,
        /// returning the first match or null; e.g. with children A and B, all of A's descendants
        /// are searched before B.
        /// </summary>
        public SaveElementMetadata GetMetadataByElementGuid(Guid p_guid)
        {
            if (_elementGuid == p_guid)
            {
                return this;
            }

            SaveElementMetadata result = null;
            for (int i = 0; i < _subElements.Count; i++)
            {
                result = _subElements[i].GetMetadataByElementGuid(p_guid);

                if (result != null)
                {
                    break;
                }
            }

            return result;
        }
    }
}
