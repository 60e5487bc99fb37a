/*
 * Type definition for double save elements. Type is typeof(double), and each InspectorValue read
 * wraps _default in a new TypeInspectorValue<double>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Double")]
    internal sealed class DoubleElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private double _default;

        public override Type Type => typeof(double);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<double>(_default);
    }
}
