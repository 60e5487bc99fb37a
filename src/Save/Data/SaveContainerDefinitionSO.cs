using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    /// <summary>
    /// Asset listing registers and subcontainers in a fixed order, along with a version number.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/Save Container", fileName = "_Save_Container_Definition")]
    public class SaveContainerDefinitionSO : SerializedScriptableObject
    {
        [OdinSerialize]
        private List<SaveContainerElement> _elementsInOrder = new List<SaveContainerElement>();

        /// <summary>
        /// Version of the container.
        /// </summary>
        [SerializeField]
        private uint _version;

        /// <summary>
        /// Is this container dirty?
        /// </summary>
        [SerializeField]
        private bool _isDirty;

        [SerializeField]
        private bool _ignoreExceptions;

        public bool IgnoreExceptions => _ignoreExceptions;

        public uint Version => _version;

        public string FormattedName => name.Replace("_", " ").Replace("SO", "");

        /// <summary>
        /// Get a container element from the unique GUID.
        /// </summary>
        /// <param name="p_guid">Guid of the container element.</param>
        /// <returns>Container element with the given Guid or null if not found</returns>
        public SaveContainerElement GetElementByGUID(Guid p_guid)
        {
            // Linear search in list order; the first element with the GUID is returned.
            for (int i = 0; i < _elementsInOrder.Count; i++)
            {
                if (_elementsInOrder[i].Guid == p_guid)
                {
                    return _elementsInOrder[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by callers change the asset.
        /// </summary>
        public List<SaveContainerElement> GetAllElements() => _elementsInOrder;

        void AddElementToList()
        {
        }

        void CollectionChangeHandler()
        {
        }
    }
}
