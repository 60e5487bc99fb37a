/*
 * Type definition for string save elements. Type is typeof(string), and every InspectorValue read
 * wraps the inspector-set _default in a new TypeInspectorValue<string>.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/String")]
    internal sealed class StringElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private string _default;

        public override Type Type => typeof(string);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<string>(_default);
    }
}
