/*
 * Type definition for Vector2Int save elements. Type is typeof(Vector2Int), and every
 * InspectorValue read wraps _default in a new TypeInspectorValue<Vector2Int>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Vector2Int")]
    internal sealed class Vector2IntElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private Vector2Int _default;

        public override Type Type => typeof(Vector2Int);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Vector2Int>(_default);
    }
}
