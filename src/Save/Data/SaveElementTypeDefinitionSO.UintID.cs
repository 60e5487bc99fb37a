/*
 * Type definition for UintID save elements. Type reports typeof(UintID), and each InspectorValue
 * read wraps the serialized _defaultValue in a new TypeInspectorValue<UintID>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using Core.Architecture.Data;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/UintID")]
    internal sealed class UintIDElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private UintID _defaultValue;

        public override Type Type => typeof(UintID);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<UintID>(_defaultValue);
    }
}
