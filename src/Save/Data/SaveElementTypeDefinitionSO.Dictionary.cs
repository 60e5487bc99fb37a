/*
 * Supplies dictionary-typed save elements. DictionaryTypeInspectorValue holds a default
 * IDictionary plus the dictionary, key and value types; its Copy creates a fresh dictionary and
 * re-adds each entry. DictionaryElementTypeDefinitionSO builds its Type from the key and value
 * type definitions. It hands out copies of its stored default through InspectorValue.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using Sirenix.Serialization;
    using Sirenix.Utilities;
    using UnityEngine;

    internal sealed class DictionaryTypeInspectorValue : TypeInspectorValue
    {
        [OdinSerialize] private IDictionary _default;
        [HideInInspector, OdinSerialize] private Type _dictType, _keysType, _valuesType;

        public override object DefaultValue => _default;

        private bool _typeIsNull => _keysType == null || _valuesType == null;
        public Type DictType => _dictType;
        public Type KeysType => _keysType;
        public Type ValuesType => _valuesType;

        public DictionaryTypeInspectorValue()
        { }
        
        public DictionaryTypeInspectorValue(Type p_dictType, Type p_keysType, Type p_valuesType)
        {
            // Activator needs p_dictType to have a public parameterless constructor and to
            // implement IDictionary; otherwise the creation or the cast throws. The result starts
            // empty.
            _default = (IDictionary)Activator.CreateInstance(p_dictType);
            _dictType = p_dictType;
            _keysType = p_keysType;
            _valuesType = p_valuesType;
        }

        private DictionaryTypeInspectorValue(IDictionary p_dict, Type p_dictType, Type p_keysType, Type p_valuesType)
        {
            _default = (IDictionary)Activator.CreateInstance(p_dictType);
            // Entries are re-added one by one into the new instance. The two dictionaries are
            // therefore separate objects, but their keys and values are shared references.
            foreach (var key in p_dict.Keys)
            {
                _default.Add(key, p_dict[key]);
            }
            
            _dictType = p_dictType;
            _keysType = p_keysType;
            _valuesType = p_valuesType;
        }

        public override TypeInspectorValue Copy()
        {
            return new DictionaryTypeInspectorValue(_default, _dictType, _keysType, _valuesType);
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Dictionary")]
    internal sealed class DictionaryElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [OdinSerialize] private SaveElementTypeDefinitionSO _keyTypeDefinition;
        [OdinSerialize] private SaveElementTypeDefinitionSO _valueTypeDefinition;
        
        [OdinSerialize] private DictionaryTypeInspectorValue _defaultValue = new DictionaryTypeInspectorValue();

        public override string Name => $"Dictionary<{_keyTypeDefinition.Type?.GetNiceName()}, {_valueTypeDefinition.Type?.GetNiceName()}>";

        /// <summary>
        /// Recomputed on each read from the current key and value definitions, not from the types
        /// stored in _defaultValue.
        /// </summary>
        public override Type Type => GenerateDictType();

        public override TypeInspectorValue InspectorValue => _defaultValue.Copy();
        
        Type GenerateDictType()
        {
            if (_keyTypeDefinition is null || _valueTypeDefinition is null)
            {
                return null;
            }

            // Example: int and string definitions give Dictionary<int, string>. When either
            // definition is missing, the check above returns null instead.
            return typeof(Dictionary<,>).MakeGenericType(
                _keyTypeDefinition.Type, _valueTypeDefinition.Type);
        }
        
        private IEnumerable GetDropdown()
        {
            return null;
        }
    
        private void OnTypeDefinitionSet()
        {
        }
    }
}
