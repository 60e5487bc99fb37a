/*
 * Defines one numbered version of a register's element layout and the converter that maps the
 * preceding version's elements onto it. A set built from a previous set copies each element's ID,
 * type and debug name and pairs elements by array position; sets built without one start with an
 * empty converter. Element IDs follow array positions through AddElement and ReassignIDs.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    internal class RegisterElementsVersionSetConverter
    {
        [SerializeField]
        private RegisterElementVersionConverterData[] _converters;

        [SerializeReference]
        private RegisterElementsVersionSetDefinition _previousSet;

        [SerializeReference]
        private RegisterElementsVersionSetDefinition _newSet;

        internal RegisterElementVersionConverterData[] Converters => _converters;

        internal RegisterElementsVersionSetDefinition PreviousSet => _previousSet;

        internal RegisterElementsVersionSetDefinition NewSet => _newSet;

        public RegisterElementsVersionSetConverter()
        {
            _converters = new RegisterElementVersionConverterData[0];
        }

        public RegisterElementsVersionSetConverter(RegisterElementsVersionSetDefinition p_prev, RegisterElementsVersionSetDefinition p_new, RegisterElementVersionConverterData.ConverterActionEnum p_defaultConvert = RegisterElementVersionConverterData.ConverterActionEnum.NONE)
        {
            _previousSet = p_prev;
            _newSet = p_new;
            // Elements are paired by position, so only the shorter set's length gets converters;
            // e.g. 5 previous and 3 new elements give 3 converters, and the last two previous
            // elements get none.
            _converters = new RegisterElementVersionConverterData[Math.Min(_previousSet.Elements.Length, _newSet.Elements.Length)];

            for (int i = 0; i < _converters.Length; i++)
            {
                _converters[i] = new RegisterElementVersionConverterData(_previousSet.Elements[i]);
                _converters[i].ConverterAction = p_defaultConvert;
                // NewElement is filled only for actions that need a target; with NONE or DISCARD
                // it stays null, so a NONE converter starts unresolved.
                if (p_defaultConvert == RegisterElementVersionConverterData.ConverterActionEnum.CONVERT_VALUE || p_defaultConvert == RegisterElementVersionConverterData.ConverterActionEnum.OVERRIDE)
                {
                    _converters[i].NewElement = _newSet.Elements[i];
                }
            }
        }
    }

    [Serializable]
    public class RegisterElementsVersionSetDefinition
    {
        [OdinSerialize, HideInInspector]
        private RegisterDefinitionSO _parentRegisterDefinition;

        [SerializeField]
        private uint _index;

        [SerializeField]
        private bool _isIncompatible;

        [OdinSerialize, HideInInspector]
        private RegisterElementsVersionSetConverter _convertersSet;

        internal RegisterElementsVersionSetConverter ConvertersSet => _convertersSet;

        [OdinSerialize]
        private SaveElementData[] _elements = new SaveElementData[0];

        internal SaveElementData[] Elements => _elements;

        internal uint Index => _index;

        internal bool IsIncompatible => _isIncompatible;

        internal RegisterDefinitionSO ParentRegisterDefinition => _parentRegisterDefinition;

        /// <summary>
        /// Private parameterless constructor for serializers; fields other than _elements keep
        /// their defaults until deserialized, so the converter set may be null.
        /// </summary>
        private RegisterElementsVersionSetDefinition() { }

        /// <summary>
        /// A call with only an index and a parent binds to the two-argument overload below, which
        /// marks the set incompatible; this one is reached only when the flag is passed explicitly.
        /// </summary>
        internal RegisterElementsVersionSetDefinition(uint p_index, RegisterDefinitionSO p_parentRegisterDefinition, bool p_isIncompatible = false)
        {
            _index = p_index;
            _parentRegisterDefinition = p_parentRegisterDefinition;
            _convertersSet = new RegisterElementsVersionSetConverter();
            _isIncompatible = p_isIncompatible;
        }

        /// <summary>
        /// Starts from copies of the given previous set's elements and builds the converter from
        /// that set, so it must be non-null and already have its elements, each with its type.
        /// </summary>
        internal RegisterElementsVersionSetDefinition(
            uint p_index,
            RegisterDefinitionSO p_parentRegisterDefinition,
            RegisterElementsVersionSetDefinition p_prevSet)
        {
            _index = p_index;
            _parentRegisterDefinition = p_parentRegisterDefinition;
            // New SaveElementData objects are built, so the previous set's element objects are not
            // shared with this set.
            _elements = Array.ConvertAll(p_prevSet.Elements, p_element => new SaveElementData(p_element.ID, p_element.TypeDefinition, p_element.DebugName));
            // _elements must already be assigned here, since the converter reads this set's
            // element count to size its array.
            _convertersSet = new RegisterElementsVersionSetConverter(
                p_prevSet,
                this,
                RegisterElementVersionConverterData.ConverterActionEnum.NONE);
            _isIncompatible = false;
        }

        internal RegisterElementsVersionSetDefinition(uint p_index, RegisterDefinitionSO p_parentRegisterDefinition)
        {
            _index = p_index;
            _parentRegisterDefinition = p_parentRegisterDefinition;
            _convertersSet = new RegisterElementsVersionSetConverter();
            _isIncompatible = true;
        }

        public string Title => $"Version Set: {_index}";

        private bool _editor_isConverterNotNull => _convertersSet != null; 

        /// <summary>
        /// Grows the array by one and gives the new element an ID equal to its index; e.g. 2
        /// elements become 3 and the new one gets ID 2.
        /// </summary>
        private void AddElement()
        {
            Array.Resize(ref _elements, _elements.Length + 1);

            _elements[_elements.Length - 1] = new SaveElementData((uint)(_elements.Length - 1));
        }

        /// <summary>
        /// Rewrites every ID to the element's current position, e.g. after removal or reordering,
        /// so IDs run 0..Length-1 with no gaps.
        /// </summary>
        private void ReassignIDs()
        {
            for (uint i = 0; i < _elements.Length; i++)
            {
                _elements[i].ID = i;
            }
        }
    }
}
