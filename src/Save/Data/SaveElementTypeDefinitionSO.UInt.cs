/*
 * Type definition for uint save elements. It reports typeof(uint) and wraps the serialized
 * _defaultValue in a new TypeInspectorValue<uint> on each read.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/UInt")]
    internal sealed class UIntElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private uint _defaultValue;

        public override Type Type => typeof(uint);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<uint>(_defaultValue);
    }
}
