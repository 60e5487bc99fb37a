/*
 * Type definition for float save elements. It reports typeof(float) and wraps the inspector-set
 * _default in a new TypeInspectorValue<float> on every read.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Float")]
    internal sealed class FloatElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private float _default;

        public override Type Type => typeof(float);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<float>(_default);
    }
}
