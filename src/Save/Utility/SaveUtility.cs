using System;
using System.Collections.Generic;

namespace ElleLia.Core.Save.Utility
{
    /// <summary>
    /// Converts enum-keyed and enum-valued dictionaries to and from int form for save data.
    /// </summary>
    public static class SaveUtility
    {
        public static Dictionary<int, TValue> DictionaryEnumKeysToInt<TEnumKey, TValue>(Dictionary<TEnumKey, TValue> p_dictionary) 
            where TEnumKey : Enum
        {
            var output = new Dictionary<int, TValue>(p_dictionary.Count);
    
            foreach (var (key, value) in p_dictionary)
            {
                // The key is stored as its underlying numeric value, not its position among the
                // declared members.
                int intKey = (int)Enum.ToObject(typeof(TEnumKey), key);
                
                // Writing through the indexer means a repeated int key overwrites the earlier
                // entry instead of throwing.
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
                // Each enum value is replaced by its underlying numeric value. The keys are kept
                // as they are.
                output[key] = (int)Enum.ToObject(typeof(TEnumValue), value);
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
                int intKey = (int)Enum.ToObject(typeof(TEnumValue), key);
                int intValue = (int)Enum.ToObject(typeof(TEnumKey), value);
                
                output[intKey] = intValue;
            }

            return output;
        }
        
        public static Dictionary<TEnumKey, TValue> DictionaryIntToEnumKeys<TEnumKey, TValue>(Dictionary<int, TValue> p_dictionary) 
            where TEnumKey : Enum
        {
            var output = new Dictionary<TEnumKey, TValue>(p_dictionary.Count);
            // Enum.GetValues returns the members sorted by their numeric value. Each int is used
            // as a position in that array, so an int outside 0 to count-1 throws
            // IndexOutOfRangeException.
            var enumValues = (TEnumKey[])Enum.GetValues(typeof(TEnumKey));
            
            foreach (var (key, value) in p_dictionary)
            {
                output[enumValues[key]] = value;
            }

            return output;
        }

        public static Dictionary<TKey, TEnumValue> DictionaryEnumValuesToInt<TKey, TEnumValue>(Dictionary<TKey, int> p_dictionary)
            where TEnumValue : Enum
        {
            var output = new Dictionary<TKey, TEnumValue>(p_dictionary.Count);
            // Each int is used as an index into the sorted member array, not parsed as a numeric
            // value. For example, with members A=5 and B=10, index 1 gives B.
            var enumValues = (TEnumValue[])Enum.GetValues(typeof(TEnumValue));
            
            foreach (var (key, value) in p_dictionary)
            {
                output[key] = enumValues[value];
            }

            return output;
        }
        
        public static Dictionary<TEnumKey, TEnumValue> DictionaryEnumToInt<TEnumKey, TEnumValue>(Dictionary<int, int> p_dictionary)
            where TEnumKey : Enum
            where TEnumValue : Enum
        {
            var output = new Dictionary<TEnumKey, TEnumValue>(p_dictionary.Count);
            // Both keys and values are used as positions in the sorted member arrays, and each
            // must be within range of its array.
            var enumKeys = (TEnumKey[])Enum.GetValues(typeof(TEnumKey));
            var enumValues = (TEnumValue[])Enum.GetValues(typeof(TEnumValue));
            
            foreach (var (key, value) in p_dictionary)
            {
                output[enumKeys[key]] = enumValues[value];
            }

            return output;
        }

        /// <summary>
        /// A general conversion. If two source keys convert to the same output key, the later entry
        /// overwrites the earlier one.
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
