/*
 * Inspector value whose default is an untyped object serialized by Odin, for elements with no
 * specific type; Copy returns a fresh instance.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public sealed class NoneTypeInspectorValue : TypeInspectorValue
    {
        [SerializeField, OdinSerialize]
        private object _value;
        public sealed override object DefaultValue => _value;

        public override TypeInspectorValue Copy()
        {
            return new NoneTypeInspectorValue();
        }
    }
}
