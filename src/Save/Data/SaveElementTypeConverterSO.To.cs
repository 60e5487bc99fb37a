/*
 * Concrete converters that turn a boxed value of one of their listed source types into the target
 * type named by their first type argument; each can be created as an asset from the Create menu.
 * Convert dispatches on the runtime type of p_value. A source that matches no case, including
 * null, yields the target's zero value, false or an empty string instead of throwing. Every
 * branch, even a failed parse, returns an object boxed as exactly the target type.
 */
namespace ElleLia.Core.Save.Data
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Boolean")]
    public sealed class ToBoolTypeConverterSO : SaveElementTypeConverterSO<bool, 
        int, uint, long, ulong, float, double, string>
    {
        protected override string GetConversionName()
        {
            return "To Bool";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                // Numeric sources are true only when strictly positive, so -3 and 0 give false and
                // 0.5f gives true. A NaN float or double also gives false, because any comparison
                // with NaN is false.
                case int i:
                    return i > 0;

                case uint i:
                    return i > 0;

                case long i:
                    return i > 0;
                
                case ulong i:
                    return i > 0;

                case float i:
                    return i > 0;

                case double i:
                    return i > 0;

                // Compares case-insensitively through culture-sensitive ToLower, so "True" as
                // produced by bool.ToString gives true. "false" and any other text, such as "yes"
                // or "1", give false.
                case string i:
                    if (i.ToLower() == "true")
                    {
                        return true;
                    }
                    else if (i.ToLower() == "false")
                    {
                        return false;
                    }
                    
                    return false;
                
                default:
                    return false;
            }
        }
    }
    
    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Int")]
    public sealed class ToIntTypeConverterSO : SaveElementTypeConverterSO<int, 
        long, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To Int";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case long i:
                    // Unless overflow checking is enabled, the cast discards the upper 32 bits, so
                    // 4294967297L becomes 1 and 2147483648L becomes -2147483648.
                    return (int)i;

                case bool i:
                    return i ? 1 : 0;

                case string i:
                    // A failed parse yields 0, for example "12a" or a number beyond the int range.
                    // int.TryParse reads the text using the current culture.
                    return int.TryParse(i, out var result) ? 
                        result : 0;

                // Sources that are not handled above, such as a uint or a float, land here and
                // give 0 even when they hold a representable value.
                default:
                    return 0;
            }
        }
    }
    
    [CreateAssetMenuAttribute(menuName = "Core/Save/Element Type Converter/To Uint")]
    public sealed class ToUIntTypeConverterSO : SaveElementTypeConverterSO<uint, 
        int, long, ulong, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To UInt";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case int i:
                    // Unless overflow checking is enabled, negative ints wrap around, so -1
                    // becomes 4294967295. Long and ulong values keep only their low 32 bits.
                    return (uint)i;

                case long i:
                    return (uint)i;

                case ulong i:
                    return (uint)i;

                case bool i:
                    return i ? 1u : 0u;

                case string i:
                    // The literal 0 converts to uint here, so a failed parse still returns a boxed
                    // uint. Negative text such as "-5" fails to parse and gives 0.
                    return uint.TryParse(i, out var result) ? 
                        result : 0;

                default:
                    return 0u;
            }
        }
    }
    
    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Long")]
    public sealed class ToLongTypeConverterSO : SaveElementTypeConverterSO<long, 
        int, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To Long";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case int i:
                    return (long)i;

                case bool i:
                    return i ? 1L : 0L;

                case string i:
                    // A failed or out-of-range parse gives 0 as a long.
                    return long.TryParse(i, out var result) ? 
                        result : 0;

                default:
                    return 0L;
            }
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Ulong")]
    public sealed class ToULongTypeConverterSO : SaveElementTypeConverterSO<ulong, 
        uint, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To ULong";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                // Only uint, bool and string are handled. An int or a long passed in, even a
                // positive one, falls through to 0UL.
                case uint i:
                    return (ulong)i;

                case bool i:
                    return i ? 1UL : 0UL;
                
                case string i:
                    // Text with a minus sign, such as "-1", fails to parse and gives 0.
                    return ulong.TryParse(i, out var result) ? 
                        result : 0;

                default:
                    return 0UL;
            }
        }
    }
    
    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Float")]
    public sealed class ToFloatTypeConverterSO : SaveElementTypeConverterSO<float, 
        int, uint, long, ulong, double, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To Float";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case int i:
                    return (float)i;
                
                case uint i:
                    return (float)i;

                case long i:
                    // Integers beyond 2^24 in magnitude are rounded to the nearest float, so
                    // 16777217 becomes 16777216.
                    return (float)i;

                case ulong i:
                    return (float)i;

                case double i:
                    // Doubles outside the float range become infinity, for example 1e39 gives
                    // positive infinity. Other doubles lose precision beyond about seven
                    // significant digits.
                    return (float)i;

                case bool i:
                    return i ? 1.0f : 0.0f;
                
                case string i:
                    return float.TryParse(i, out var result) ? 
                        result : 0;
                
                default:
                    return 0.0f;
            }
        }
    }
    
    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Double")]
    public sealed class ToDoubleTypeConverterSO : SaveElementTypeConverterSO<double, 
        int, uint, long, ulong, float, bool, string>
    {
        protected override string GetConversionName()
        {
            return "To Double";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case int i:
                    return (double)i;
                
                case uint i:
                    return (double)i;

                case long i:
                    // Integers above 2^53 in magnitude are rounded, so 9007199254740993 becomes
                    // 9007199254740992.
                    return (double)i;

                case ulong i:
                    return (double)i;

                case float i:
                    // Float to double is exact but exposes the float's binary value, so 0.1f
                    // becomes 0.100000001490116.
                    return (double)i;

                case bool i:
                    return i ? 1.0d : 0.0d;
                
                case string i:
                    return double.TryParse(i, out var result) ? 
                        result : 0;
                
                default:
                    return 0.0d;
            }
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Simple Types To String")]
    public sealed class SimpleTypesToStringTypeConverterSO : SaveElementTypeConverterSO<string, 
        int, uint, long, ulong, float, double, bool>
    {
        protected override string GetConversionName()
        {
            return "To String";
        }

        public override object Convert(object p_value)
        {
            switch (p_value)
            {
                case int i:
                    return i.ToString();
                
                case uint i:
                    return i.ToString();

                case long i:
                    return i.ToString();

                case ulong i:
                    return i.ToString();

                case float i:
                    // Float and double text follows the current culture, so 1.5 may become "1,5"
                    // under a culture that uses a decimal comma.
                    return i.ToString();

                case double i:
                    return i.ToString();

                case bool i:
                    // Gives "True" or "False", which ToBoolTypeConverterSO reads back to the same
                    // bool through its case-insensitive match.
                    return i.ToString();
                
                default:
                    // Unhandled or null sources give an empty string rather than null.
                    return "";
            }
        }
    }
}
