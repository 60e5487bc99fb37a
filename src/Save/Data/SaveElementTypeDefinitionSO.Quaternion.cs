/*
 * Type definition for Quaternion save elements. Unless it is set in the inspector, _default is
 * default(Quaternion), whose four components are all zero rather than the identity rotation.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Quaternion")]
    internal sealed class QuaternionElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        [SerializeField] private Quaternion _default;

        public override Type Type => typeof(Quaternion);
        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<Quaternion>(_default);
    }
}
