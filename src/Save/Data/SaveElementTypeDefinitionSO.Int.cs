/*
 * Type definition for int save elements. Type is typeof(int), and each InspectorValue read wraps
 * the serialized _defaultValue in a new TypeInspectorValue<int>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Int")]
    internal sealed class IntElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private int _defaultValue;

        public override Type Type => typeof(int);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<int>(_defaultValue);
    }
}
