/*
 * Converts dictionaries between enum and int keys or values so they can be written to a save and
 * read back, plus a general converter that takes one function for keys and one for values. Every
 * method builds a new dictionary with capacity equal to the input's count and copies each pair
 * into it, leaving the input untouched. The int-to-enum methods undo the enum-to-int ones. A
 * dictionary passed through DictionaryEnumToInt and then DictionaryIntToEnum with the same enum
 * types comes back with the same pairs.
 */
using System;
using System.Collections.Generic;

namespace ElleLia.Core.Save.Utility
{
    public static class SaveUtility
    {
        /// <summary>
        /// Convert.ToInt32 throws OverflowException for an enum value outside the int range, which
        /// can only happen with a long, uint or ulong underlying type.
        /// </summary>
        public static Dictionary<int, TValue> DictionaryEnumKeysToInt<TEnumKey, TValue>(Dictionary<TEnumKey, TValue> p_dictionary) 
            where TEnumKey : Enum
        {
            // Sized to the input count so that filling it never forces a resize.
            var output = new Dictionary<int, TValue>(p_dictionary.Count);
    
            foreach (var (key, value) in p_dictionary)
            {
                // The key is stored as its numeric value, not its position among the declared
                // members, whatever the enum's underlying type.
                int intKey = Convert.ToInt32(key);
                
                // Distinct enum keys have distinct numeric values, so no entry here overwrites
                // another.
                output[intKey] = value;
            }

            return output;
        }

        public static Dictionary<TKey, int> DictionaryEnumValuesToInt<TKey, TEnumValue>(Dictionary<TKey, TEnumValue> p_dictionary) 
            where TEnumValue : Enum
        {
            var output = new Dictionary<TKey, int>(p_dictionary.Count);
            
            foreach (var (key, value) in p_dictionary)
            {
                // Each enum value is replaced by its numeric value. The keys are kept as they are.
                output[key] = Convert.ToInt32(value);
            }

            return output;
        }
        
        public static Dictionary<int, int> DictionaryEnumToInt<TEnumKey, TEnumValue>(Dictionary<TEnumKey, TEnumValue> p_dictionary) 
            where TEnumKey : Enum
            where TEnumValue : Enum
        {
            var output = new Dictionary<int, int>(p_dictionary.Count);
            
            foreach (var (key, value) in p_dictionary)
            {
                int intKey = Convert.ToInt32(key);
                int intValue = Convert.ToInt32(value);
                
                output[intKey] = intValue;
            }

            return output;
        }
        
        /// <summary>
        /// Enum.ToObject accepts any int, so a number with no declared member still yields an enum
        /// value carrying that number instead of throwing.
        /// </summary>
        public static Dictionary<TEnumKey, TValue> DictionaryIntToEnumKeys<TEnumKey, TValue>(Dictionary<int, TValue> p_dictionary) 
            where TEnumKey : Enum
        {
            var output = new Dictionary<TEnumKey, TValue>(p_dictionary.Count);
            // Each int is read as the member's numeric value.
            foreach (var (key, value) in p_dictionary)
            {
                output[(TEnumKey)Enum.ToObject(typeof(TEnumKey), key)] = value;
            }

            return output;
        }

        public static Dictionary<TKey, TEnumValue> DictionaryIntToEnumValues<TKey, TEnumValue>(Dictionary<TKey, int> p_dictionary)
            where TEnumValue : Enum
        {
            var output = new Dictionary<TKey, TEnumValue>(p_dictionary.Count);
            // Each int is read as the member's numeric value.
            foreach (var (key, value) in p_dictionary)
            {
                output[key] = (TEnumValue)Enum.ToObject(typeof(TEnumValue), value);
            }

            return output;
        }
        
        public static Dictionary<TEnumKey, TEnumValue> DictionaryIntToEnum<TEnumKey, TEnumValue>(Dictionary<int, int> p_dictionary)
            where TEnumKey : Enum
            where TEnumValue : Enum
        {
            var output = new Dictionary<TEnumKey, TEnumValue>(p_dictionary.Count);
            // Both keys and values are read as the members' numeric values.
            foreach (var (key, value) in p_dictionary)
            {
                output[(TEnumKey)Enum.ToObject(typeof(TEnumKey), key)] = (TEnumValue)Enum.ToObject(typeof(TEnumValue), value);
            }

            return output;
        }

        /// <summary>
        /// Within each pair the key converter runs before the value converter, once per pair. If
        /// two input keys map to the same output key, the indexer keeps the pair enumerated later.
        /// For example, keys 1 and -1 converted with Math.Abs leave one entry under 1.
        /// </summary>
        public static Dictionary<TOutputKey, TOutputValue> ConvertDictionary<TOutputKey, TOutputValue, TKey, TValue>(
            Dictionary<TKey, TValue> p_dictionary, Func<TKey, TOutputKey> p_keyConvert, Func<TValue, TOutputValue> p_valueConvert)
        {
            var output = new Dictionary<TOutputKey, TOutputValue>(p_dictionary.Count);
            
            foreach (var (key, value) in p_dictionary)
            {
                output[p_keyConvert(key)] = p_valueConvert(value);
            }

            return output;
        }
    }
}
