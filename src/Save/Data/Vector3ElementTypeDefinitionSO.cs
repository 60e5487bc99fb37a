/*
 * Savable type definition for Vector3; each InspectorValue access wraps the serialized default in
 * a new TypeInspectorValue.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Vector3")]
    internal sealed class Vector3ElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField]
        private Vector3 _default;

        public override Type Type => typeof(Vector3);

        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Vector3>(_default);
    }
}
