// Stand-in for Odin Inspector and Serializer (Sirenix, not served on NuGet): the inspector attributes do
// nothing; SerializedScriptableObject is a ScriptableObject that passes on the serialization callbacks;
// the type helpers give readable type names.
using System;
using System.Linq;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : ScriptableObject, ISerializationCallbackReceiver
    {
        void ISerializationCallbackReceiver.OnAfterDeserialize() => OnAfterDeserialize();
        void ISerializationCallbackReceiver.OnBeforeSerialize() => OnBeforeSerialize();

        protected virtual void OnAfterDeserialize()
        {
        }

        protected virtual void OnBeforeSerialize()
        {
        }
    }

    public interface ISearchFilterable
    {
        bool IsMatch(string searchString);
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string action, bool includeChildren = false)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter)
        {
        }
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>The type's name with its generic arguments written out, as List&lt;Int32&gt;.</summary>
        public static string GetNiceName(this Type type) => Nice(type, t => t.Name);

        public static string GetNiceFullName(this Type type) => Nice(type, t => t.FullName ?? t.Name);

        private static string Nice(Type p_type, Func<Type, string> p_name)
        {
            if (!p_type.IsGenericType) return p_name(p_type);
            var name = p_name(p_type.GetGenericTypeDefinition());
            name = name.Substring(0, name.IndexOf('`'));
            return $"{name}<{string.Join(", ", p_type.GetGenericArguments().Select(a => Nice(a, p_name)))}>";
        }
    }
}
