/*
 * Type definition for Vector2 save elements. It reports typeof(Vector2) and wraps the
 * inspector-set _default in a new TypeInspectorValue<Vector2> on each read.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Vector2")]
    internal sealed class Vector2ElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private Vector2 _default;

        public override Type Type => typeof(Vector2);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Vector2>(_default);
    }
}
