/*
 * Supplies array-typed save elements. ArrayTypeInspectorValue keeps a default array together with
 * its element type. ArrayElementTypeDefinitionSO exposes that value and derives the element's
 * array Type from it. InspectorValue hands out a Copy, so each SaveElementData built from the
 * definition gets its own array rather than the asset's.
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

    internal sealed class ArrayTypeInspectorValue : TypeInspectorValue
    {
        [OdinSerialize] private Array _default;
        [HideInInspector, OdinSerialize] private Type _type;

        private bool _typeIsNull => _type == null;
        public Type Type => _type;
        
        public override object DefaultValue => _default;

        public ArrayTypeInspectorValue()
        {
            _type = null;
        }
        
        public ArrayTypeInspectorValue(Type p_type)
        {
            _default = Array.CreateInstance(p_type, 0);
            _type = p_type;
        }
        
        private ArrayTypeInspectorValue(Array p_array, Type p_type)
        {
            // Builds a new array of the same length and element type, which Array.Copy then fills.
            // Reference-type elements are shared between the two arrays, not cloned.
            _default = Array.CreateInstance(p_type, p_array.Length);
            _type = p_type;
            Array.Copy(p_array, _default, p_array.Length);
        }

        public override TypeInspectorValue Copy()
        {
            return new ArrayTypeInspectorValue(_default, _type);
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Array", fileName = "_Array_Element_Type_Definition")]
    internal sealed class ArrayElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [OdinSerialize] private SaveElementTypeDefinitionSO _valuesTypeDefinition;
        [OdinSerialize] private ArrayTypeInspectorValue _defaultValue = new ArrayTypeInspectorValue();
        
        /// <summary>
        /// Name takes the element type from _valuesTypeDefinition, while Type takes it from
        /// _defaultValue, so the two read independent fields.
        /// </summary>
        public override string Name => $"Array<{_valuesTypeDefinition?.Type?.GetNiceName()}>";

        /// <summary>
        /// Builds a zero-length array only to obtain its type, so an int element type yields int[].
        /// </summary>
        public override Type Type => 
            _defaultValue != null ? Array.CreateInstance(_defaultValue.Type, 0).GetType() : null;
        
        public override TypeInspectorValue InspectorValue => 
            _defaultValue.Copy();

        private IEnumerable GetDropdown()
        {
            return null;
        }
    
        private void OnTypeDefinitionSet()
        {
        }
    }
}
