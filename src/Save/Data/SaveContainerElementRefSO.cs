/*
 * Asset wrapper that lets one save element reference be shared and converted implicitly wherever a
 * SaveContainerElementRef is expected.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Save Reference", fileName = "_Save_Reference")]
    public class SaveContainerElementRefSO : SerializedScriptableObject
    {
        [OdinSerialize] private SaveContainerElementRef _ref = new SaveContainerElementRef();

        public static implicit operator SaveContainerElementRef(SaveContainerElementRefSO p_refSo)
        {
            if (p_refSo == null)
            {
                return null;
            }

            // Hands out the held instance itself, so edits through the result change the asset's
            // reference.
            return p_refSo._ref;
        }
    }
}
