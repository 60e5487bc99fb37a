/*
 * Type definition for long save elements. It reports typeof(long) and wraps _default in a fresh
 * TypeInspectorValue<long> whenever InspectorValue is read.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Long")]
    internal sealed class LongElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private long _default;

        public override Type Type => typeof(long);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<long>(_default);
    }
}
