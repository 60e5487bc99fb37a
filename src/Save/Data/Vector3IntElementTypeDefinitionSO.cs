/*
 * Savable type definition for Vector3Int; each InspectorValue access wraps the serialized default
 * in a new TypeInspectorValue.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Vector3Int")]
    internal sealed class Vector3IntElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField]
        private Vector3Int _default;

        public override Type Type => typeof(Vector3Int);

        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Vector3Int>(_default);
    }
}
