using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    /// <summary>
    /// Saved values of one register instance, keyed by element ID, together with the runtime sub
    /// elements made under it.
    /// </summary>
    [Serializable]
    internal struct RegisterData
    {
        /// <summary>
        /// Links this data to its element in the file; the migration constructor keeps it.
        /// </summary>
        [OdinSerialize]
        private Guid _fileElementGuid;

        [OdinSerialize]
        private Dictionary<uint, SaveElement> _elementsByID;

        [OdinSerialize]
        private List<RuntimeSubElement> _runtimeElementsData;

        internal IReadOnlyList<RuntimeSubElement> RuntimeElementsData => _runtimeElementsData;

        public Guid FileElementGuid => _fileElementGuid;

        /// <summary>
        /// Fresh data for a version set: each element starts from its definition, and a repeated ID
        /// keeps the last one.
        /// </summary>
        internal RegisterData(RegisterElementsVersionSetDefinition p_elementsSet, Guid p_guid)
        {
            _fileElementGuid = p_guid;
            _elementsByID = new Dictionary<uint, SaveElement>();
            _runtimeElementsData = new List<RuntimeSubElement>();

            for (int i = 0; i < p_elementsSet.Elements.Length; i++)
            {
                _elementsByID[p_elementsSet.Elements[i].ID] = new SaveElement(p_elementsSet.Elements[i]);
            }
        }

        /// <summary>
        /// Rebuild for a new version set: values start again from the new definitions, while the
        /// GUID and runtime sub elements carry over.
        /// </summary>
        internal RegisterData(RegisterElementsVersionSetDefinition p_elementsSet, RegisterData p_prevRegisterData)
        {
            _fileElementGuid = p_prevRegisterData._fileElementGuid;
            _elementsByID = new Dictionary<uint, SaveElement>();
            // The list is shared with the previous data, not copied, so later changes show up in
            // both.
            _runtimeElementsData = p_prevRegisterData._runtimeElementsData;

            for (int i = 0; i < p_elementsSet.Elements.Length; i++)
            {
                _elementsByID[p_elementsSet.Elements[i].ID] = new SaveElement(p_elementsSet.Elements[i]);
            }
        }

        /// <summary>
        /// Determines if the element with the given ID is wrong type.
        /// </summary>
        /// <typeparam name="T">Desired type.</typeparam>
        /// <param name="p_id">Element, which type should be checked.</param>
        /// <param name="p_throwException">Should the exception be thrown if element is not valid or should it return false.</param>
        /// <returns></returns>
        internal bool IsCorrectType<T>(uint p_id, bool p_throwException = true)
        {
            if (!IsRegisterIdValid(p_id,p_throwException))
            {
                return false;
            }

            if (!_elementsByID[p_id].IsCorrectType<T>())
            {
                if (p_throwException)
                {
                    throw new Exception($"Register Element ID \"{p_id}\" is wrong type!");
                }
                else
                {
                    Debug.LogError($"Register Element ID \"{p_id}\" is not valid!");
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        internal bool ContainsKey<T>(uint p_id)
        {
            return _elementsByID.ContainsKey(p_id);
        }

        /// <summary>
        /// Returns default(T) for an unknown ID only when p_throwException is false; otherwise
        /// IsRegisterIdValid throws.
        /// </summary>
        internal T GetValue<T>(uint p_id, bool p_throwException = true)
        {
            if (!IsRegisterIdValid(p_id, p_throwException))
            {
                return default;
            }

            SaveElement elementData = _elementsByID[p_id];
            return elementData.Get<T>(default, p_throwException);
        }

        /// <summary>
        /// A struct method that returns this, so callers have to store the returned copy; a copy
        /// that is not written back loses the change.
        /// </summary>
        internal RegisterData SetValue<T>(uint p_id, T value, bool p_throwException = true)
        {
            if (!IsRegisterIdValid(p_id, p_throwException))
            {
                return this;
            }

            // SaveElement is a struct, so after Set the edited copy must be written back into the
            // dictionary.
            SaveElement elementData = _elementsByID[p_id];

            elementData.Set(value, p_throwException);
            _elementsByID[p_id] = elementData;
            return this;
        }

        /// <summary>
        /// Determines if the register element with the given ID exist.
        /// </summary>
        /// <param name="p_id">Index of the element to get.</param>
        /// <param name="p_throwException">Should the exception be thrown if register element doesnt exist?</param>
        /// <returns></returns>
        private bool IsRegisterIdValid(uint p_id, bool p_throwException = true)
        {
            if (!_elementsByID.ContainsKey(p_id))
            {
                if (p_throwException)
                {
                    throw new Exception($"Register Element ID \"{p_id}\" doesnt exist!");
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates new runtime sub element from Parents Elements Definition.
        /// </summary>
        /// <param name="p_definition">Register definition to create runtime instance from.</param>
        /// <returns>Guid of created runtime element.</returns>
        internal Guid CreateNewRuntimeRegister(SaveElementsDatabaseSO p_elementsDatabase, RegisterDefinitionSO p_definition)
        {
            // The new sub element gets a fresh GUID, and its definition is looked up through the
            // database; the indexer throws if that definition is not registered.
            Guid guid = Guid.NewGuid();
            _runtimeElementsData.Add(new RuntimeSubElement(
                p_elementsDatabase.RegisterToGuid[p_definition],
                guid));
            return guid;
        }

        /// <summary>
        /// Creates new runtime sub element from Parents Elements Definition.
        /// </summary>
        /// <param name="p_container">Container definition to create runtime instance from.</param>
        /// <returns>Guid of created runtime element.</returns>
        internal Guid CreateNewContainerRegister(SaveElementsDatabaseSO p_elementsDatabase, SaveContainerDefinitionSO p_container)
        {
            Guid guid = Guid.NewGuid();
            _runtimeElementsData.Add(new RuntimeSubElement(
                p_elementsDatabase.ContainerToGuid[p_container],
                guid));
            return guid;
        }

        /// <summary>
        /// Removes runtime sub element with given guid.
        /// </summary>
        /// <param name="p_guid">Guid of the element.</param>
        internal void RemoveRuntimeElement(Guid p_guid)
        {
            // Removes only the first entry with this GUID; an unknown GUID is ignored.
            for (int i = 0; i < _runtimeElementsData.Count; i++)
            {
                if (_runtimeElementsData[i].Guid == p_guid)
                {
                    _runtimeElementsData.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes all runtime sub elements.
        /// </summary>
        internal void RemoveAllRuntimeElements()
        {
            _runtimeElementsData.Clear();
        }

        /// <summary>
        /// Unlike GetValue, no ID check is made, so an unknown ID throws KeyNotFoundException.
        /// </summary>
        internal SaveElement GetRawElement(uint p_id)
        {
            return _elementsByID[p_id];
        }

        internal void SetRawElement(uint p_id, SaveElement p_element)
        {
            _elementsByID[p_id] = p_element;
        }
    }
}
