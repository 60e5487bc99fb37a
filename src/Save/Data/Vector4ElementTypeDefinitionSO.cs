/*
 * Savable type definition for Vector4; each InspectorValue access wraps the serialized default in
 * a new TypeInspectorValue.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Vector4")]
    internal sealed class Vector4ElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField]
        private Vector4 _default;

        public override Type Type => typeof(Vector4);

        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Vector4>(_default);
    }
}
