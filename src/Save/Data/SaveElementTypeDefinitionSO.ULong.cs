/*
 * Type definition for ulong save elements. Type is typeof(ulong), and each InspectorValue read
 * wraps _default in a fresh TypeInspectorValue<ulong>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/ULong")]
    internal sealed class ULongElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private ulong _default;

        public override Type Type => typeof(ulong);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<ulong>(_default);
    }
}
