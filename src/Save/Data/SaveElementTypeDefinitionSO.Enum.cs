namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Values of one enum type, named by its assembly-qualified name; the default is the value 0.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Enum")]
    internal sealed class EnumElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private string _enumTypeName;

        public override Type Type => Type.GetType(_enumTypeName);

        public override TypeInspectorValue InspectorValue =>
            (TypeInspectorValue) Activator.CreateInstance(typeof(TypeInspectorValue<>).MakeGenericType(Type), Activator.CreateInstance(Type));
    }
}
