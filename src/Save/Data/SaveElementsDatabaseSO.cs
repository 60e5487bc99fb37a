/*
 * Asset listing save entries, each tying a GUID string to a register definition, a container
 * definition or both. After Unity deserializes the list, the four lookup dictionaries are rebuilt
 * from it, so they mirror the serialized list and are not part of the serialized data themselves.
 * An entry holding both references lands in both pairs of maps.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Save Element Database")]
    public class SaveElementsDatabaseSO : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField] private List<Element> _elements = new List<Element>();

        private readonly Dictionary<RegisterDefinitionSO, Guid> _registerToGuid = new Dictionary<RegisterDefinitionSO, Guid>();
        private readonly Dictionary<Guid, RegisterDefinitionSO> _guidToRegister = new Dictionary<Guid, RegisterDefinitionSO>();

        private readonly Dictionary<SaveContainerDefinitionSO, Guid> _containerToGuid = new Dictionary<SaveContainerDefinitionSO, Guid>();
        private readonly Dictionary<Guid, SaveContainerDefinitionSO> _guidToContainer = new Dictionary<Guid, SaveContainerDefinitionSO>();

        public Dictionary<RegisterDefinitionSO, Guid> RegisterToGuid => _registerToGuid;
        public Dictionary<Guid, RegisterDefinitionSO> GuidToRegister => _guidToRegister;
        public Dictionary<SaveContainerDefinitionSO, Guid> ContainerToGuid => _containerToGuid;
        public Dictionary<Guid, SaveContainerDefinitionSO> GuidToContainer => _guidToContainer;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Cleared first so entries removed from the list do not linger in the lookups.
            _registerToGuid.Clear();
            _guidToRegister.Clear();
            
            _containerToGuid.Clear();
            _guidToContainer.Clear();

            for (int i = 0; i < _elements.Count; i++)
            {
                if (_elements[i].Register != null)
                {
                    // Indexer assignment lets a later entry with the same definition or GUID
                    // overwrite an earlier one; a malformed GUID string makes the Guid constructor
                    // throw.
                    _registerToGuid[_elements[i].Register] = new Guid(_elements[i].GUID);
                    _guidToRegister[new Guid(_elements[i].GUID)] = _elements[i].Register;
                }
                if (_elements[i].Container != null)
                {
                    _containerToGuid[_elements[i].Container] = new Guid(_elements[i].GUID);
                    _guidToContainer[new Guid(_elements[i].GUID)] = _elements[i].Container;
                }
            }
        }

        [Serializable]
        private class Element : ISearchFilterable
        {
            [SerializeField]
            public RegisterDefinitionSO Register;

            [SerializeField]
            public SaveContainerDefinitionSO Container;

            [SerializeField]
            public string GUID;

            public bool IsMatch(string p_searchString)
            {
                // Case-insensitive substring match on asset name, formatted name or GUID; e.g.
                // filter "Quest" matches a register named "quest_state".
                string filter = p_searchString.ToLower();

                // A set register takes precedence, so the container of an entry holding both is
                // never searched; an entry with neither never matches.
                if (Register != null)
                {
                    return Register.name.ToLower().Contains(filter) ||
                           Register.FormattedName.ToLower().Contains(filter) ||
                           GUID.ToLower().Contains(filter);
                }
                else if (Container != null)
                {
                    return Container.name.ToLower().Contains(filter) ||
                           Container.FormattedName.ToLower().Contains(filter) ||
                           GUID.ToLower().Contains(filter);
                }

                return false;
            }
        }
    }
}
