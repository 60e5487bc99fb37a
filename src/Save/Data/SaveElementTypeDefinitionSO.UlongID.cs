/*
 * Type definition for UlongID save elements. Type reports typeof(UlongID), and every
 * InspectorValue read wraps the serialized _defaultValue in a new TypeInspectorValue<UlongID>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using Core.Architecture.Data;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/UlongID")]
    internal sealed class UlongIDElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private UlongID _defaultValue;

        public override Type Type => typeof(UlongID);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<UlongID>(_defaultValue);
    }
}
