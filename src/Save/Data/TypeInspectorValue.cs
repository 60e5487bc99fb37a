/*
 * Holds a type's default value for the inspector: the base exposes it boxed as object, and the
 * generic subclass stores it typed.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public abstract class TypeInspectorValue
    {
        public abstract object DefaultValue { get; }

        public abstract TypeInspectorValue Copy();
    }

    [Serializable]
    public class TypeInspectorValue<TType> : TypeInspectorValue
    {
        [SerializeField, OdinSerialize]
        private TType _defaultValue;

        public sealed override object DefaultValue => _defaultValue;

        public TypeInspectorValue(TType p_value)
        {
            _defaultValue = p_value;
        }

        /// <summary>
        /// Wraps the same default in a new instance; a reference-type default is shared, not
        /// cloned.
        /// </summary>
        public override TypeInspectorValue Copy()
        {
            return new TypeInspectorValue<TType>(_defaultValue);
        }
    }
}
