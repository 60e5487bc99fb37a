/*
 * Supplies Guid save elements. GuidTypeInspectorValue wraps a Guid default, and the definition
 * creates a new wrapper from its serialized field on every InspectorValue read. Copy duplicates
 * the wrapper, and because Guid is a value type the copy's value is independent.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using Sirenix.Serialization;
    using UnityEngine;

    public sealed class GuidTypeInspectorValue : TypeInspectorValue
    {
        [OdinSerialize] private Guid _defaultValue;
        
        public override object DefaultValue => _defaultValue;

        internal GuidTypeInspectorValue(Guid p_default)
        {
            _defaultValue = p_default;
        }

        public override TypeInspectorValue Copy()
        {
            return new GuidTypeInspectorValue(_defaultValue);
        }
    }
    
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Guid")]
    internal sealed class GuidElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [OdinSerialize] private Guid _default = Guid.Empty;

        public override Type Type => typeof(Guid);
        public override TypeInspectorValue InspectorValue => new GuidTypeInspectorValue(_default);
    }
}
