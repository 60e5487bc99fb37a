/*
 * Holds one saved value together with its declared Type and a debug name, and takes its starting
 * value from a SaveElementData definition's default. Get and Set first ask IsCorrectType. On a
 * mismatch they throw when p_throwException is true. Otherwise they log a warning, and then Get
 * returns the caller's p_default while Set leaves the stored value untouched. RawValue reads and
 * writes the value with no type check at all.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Sirenix.Serialization;
    using UnityEngine;
    
    [Serializable]
    internal struct SaveElement
    {
        [OdinSerialize] private string _debugName;
        [OdinSerialize] private object _value;
        [OdinSerialize] private Type _type;

        internal object RawValue
        {
            get => _value;
            set => _value = value; 
        }

        internal SaveElement(SaveElementData p_definition)
        {
            _debugName = p_definition.DebugName;
            _value = p_definition.DefaultValue.DefaultValue;
            _type = p_definition.ValueType;
        }

        /// <summary>
        /// Accepts T when it is exactly the declared type, or when T implements the declared type
        /// as an interface. So an element declared as IComparable accepts int, but one declared as
        /// int rejects IComparable. A null declared type matches no T, because it never equals
        /// typeof(T) and never appears among T's interfaces.
        /// </summary>
        public bool IsCorrectType<T>()
        {
            var dataType = _type;

            return _type == typeof(T) || typeof(T).GetInterfaces().Any(p_type => p_type == dataType);
        }

        public T Get<T>(T p_default, bool p_throwException = true)
        {
            if (!IsCorrectType<T>())
            {
                if (p_throwException)
                {
                    throw new Exception(
                        "Failed to get value from \"" + _debugName + "\"!" + 
                        "\nExpected Type: \"" + _type?.Name + "\"" + 
                        "\nPassed Value Type: \"" + typeof(T).Name + "\"\n");
                }
                else
                {
                    Debug.LogWarning(
                        "Failed to get value from " + _debugName + "!" + 
                        "\nExpected Type: \"" + _type?.Name + "\"" + 
                        "\nPassed Value Type: \"" + typeof(T).Name + "\"" + 
                        "\nReturned default!");   
                    
                    return p_default;
                }
            }

            // Unboxes or casts the stored object, and is only reached after the type check has
            // passed.
            return (T)_value;
        }

        public void Set<T>(T p_value, bool p_throwException = true)
        {
            if (!IsCorrectType<T>())
            {
                if (p_throwException)
                {
                    throw new Exception(
                        "Failed to set value to \"" + _debugName + "\"!" + 
                        "\nExpected Type: \"" + _type?.Name + "\"" + 
                        "\nPassed Value Type: \"" + typeof(T).Name + "\"\n");
                }
                else
                {
                    Debug.LogWarning(
                        "Failed to set value to \"" + _debugName + "\"!" + 
                        "\nExpected Type: \"" + _type?.Name + "\"" + 
                        "\nPassed Value Type: \"" + typeof(T).Name + "\"\n");
                    
                    return;
                }
            }

            // Stores the value boxed as object, replacing the default taken from the definition.
            _value = p_value;
        }
    }
}
