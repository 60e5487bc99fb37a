/*
 * Base asset describing a savable value type, its inspector default and a short display name.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    public abstract class SaveElementTypeDefinitionSO : SerializedScriptableObject
    {
        public abstract Type Type { get; }

        public abstract TypeInspectorValue InspectorValue { get; }

        public virtual string Name => GetTypeName();

        private string GetTypeName()
        {
            if (Type == null)
            {
                return "Null Type";
            }

            // Shortens .NET names, e.g. Single to Float; UInt32 already becomes UInt via the Int32
            // step, so the order still gives the intended result.
            return Type.Name.Replace("Int32", "Int")
                .Replace("UInt32", "UInt")
                .Replace("Int64", "Long")
                .Replace("UInt64", "ULong")
                .Replace("Single", "Float")
                .Replace("Int16", "Short")
                .Replace("UInt16", "UShort");
        }
    }
}
