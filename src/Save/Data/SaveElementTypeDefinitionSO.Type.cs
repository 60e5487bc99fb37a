namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Values that are CLR types, as the saved types of effect controllers and data.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Type")]
    internal sealed class TypeElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        public override Type Type => typeof(Type);

        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Type>(null);
    }
}
