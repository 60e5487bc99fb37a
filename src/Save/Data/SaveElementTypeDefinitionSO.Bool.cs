/*
 * Type definition for bool save elements. Type is typeof(bool), and every InspectorValue read
 * wraps the current _default in a new TypeInspectorValue<bool>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Boolean")]
    internal sealed class BoolElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private bool _default;

        public override Type Type => typeof(bool);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<bool>(_default);
    }
}
