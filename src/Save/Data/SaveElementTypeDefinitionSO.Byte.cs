/*
 * Type definition for byte save elements. It reports typeof(byte) and wraps the inspector-set
 * _default in a new TypeInspectorValue<byte> on each read.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Byte")]
    internal sealed class ByteElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private byte _default;

        public override Type Type => typeof(byte);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<byte>(_default);
    }
}
