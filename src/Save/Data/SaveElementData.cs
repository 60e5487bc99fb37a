/*
 * Describes one save slot at design time: a numeric ID, a debug name, the type definition asset
 * chosen for it, and the default value that SaveElement reads its starting value from. ValueType
 * stays null until a type definition is assigned. A SaveElement built from such data then fails
 * IsCorrectType for every T.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using Sirenix.Serialization;
    using UnityEngine;

    [Serializable]
    internal class SaveElementData
    {
        [OdinSerialize] private uint _id;
        [OdinSerialize] private string _debugName;

        [OdinSerialize, OnValueChanged(nameof(OnTypeDefinitionSet)), ValueDropdown(nameof(GetDropdown))]
        private SaveElementTypeDefinitionSO _valueTypeDefinition;

        /// <summary>
        /// Starts as a NoneTypeInspectorValue, so an instance made by the ID-only constructor still
        /// has a non-null default.
        /// </summary>
        [OdinSerialize] private TypeInspectorValue _defaultValue = new NoneTypeInspectorValue();

        // Serialization constructor
        private SaveElementData()
        { }

        internal SaveElementData(uint p_id)
        {
            _id = p_id;
        }

        internal SaveElementData(uint p_id, SaveElementTypeDefinitionSO p_typeDefinition, string p_debugName)
        {
            _id = p_id;
            _valueTypeDefinition = p_typeDefinition;
            _debugName = p_debugName;
            // Takes the definition's InspectorValue, which array and dictionary definitions return
            // as a fresh copy. A null p_typeDefinition throws here.
            _defaultValue = p_typeDefinition.InspectorValue;
        }

        private string FullName => 
            $"{_debugName} ({_valueTypeDefinition?.Name ?? "Missing Type"})";

        internal string DebugName => _debugName;

        internal string ValueTypeName => 
            _valueTypeDefinition?.Name ?? "none";

        internal Type ValueType => 
            _valueTypeDefinition?.Type;

        internal SaveElementTypeDefinitionSO TypeDefinition => _valueTypeDefinition;

        internal TypeInspectorValue DefaultValue => _defaultValue;

        internal uint ID {
            get => _id;
            set => _id = value;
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
