/*
 * Abstract bases for converters that accept four to ten source types. Each one fixes
 * ConvertFromType to its generic source arguments, in declaration order, and seals it. A concrete
 * converter therefore declares its sources solely through the type arguments it passes. The To
 * parameter is forwarded to SaveElementTypeConverterSO<To>, which every class here extends.
 */
namespace ElleLia.Core.Save.Data
{
    using System;
    
    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4>
        : SaveElementTypeConverterSO<To>
    {
        /// <summary>
        /// Sealed so a subclass cannot report sources that differ from its type arguments. The
        /// getter builds a new array on every read, so a caller may change the returned array
        /// without affecting later reads.
        /// </summary>
        public sealed override Type[] ConvertFromType
        {
            get
            {
                // Example: SaveElementTypeConverterSO<int, long, bool, string, float> reports
                // {long, bool, string, float}, and the order follows the type parameters.
                return new[] { typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), typeof(TFrom4) };
            }
        }
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                // ToUIntTypeConverterSO uses this five-source form and so reports {int, long,
                // ulong, bool, string}.
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5) };
            }
        }
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TFrom6>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5), typeof(TFrom6) };
            }
        }
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TFrom6, TFrom7>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                // ToBoolTypeConverterSO derives from this seven-source base and so reports {int,
                // uint, long, ulong, float, double, string}.
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5), typeof(TFrom6), typeof(TFrom7) };
            }
        }
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TFrom6, TFrom7, TFrom8>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5), typeof(TFrom6), 
                    typeof(TFrom7), typeof(TFrom8) };
            }
        }
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TFrom6, TFrom7, TFrom8, TFrom9>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5), typeof(TFrom6), 
                    typeof(TFrom7), typeof(TFrom8), typeof(TFrom9) };
            }
        }
    }

    /// <summary>
    /// The widest arity offered here, with ten source types in one converter.
    /// </summary>
    public abstract class SaveElementTypeConverterSO<
        To, TFrom1, TFrom2, TFrom3, TFrom4, 
        TFrom5, TFrom6, TFrom7, TFrom8, TFrom9, TFrom10>
        : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType
        {
            get
            {
                return new[] { 
                    typeof(TFrom1), typeof(TFrom2), typeof(TFrom3), 
                    typeof(TFrom4), typeof(TFrom5), typeof(TFrom6), 
                    typeof(TFrom7), typeof(TFrom8), typeof(TFrom9), typeof(TFrom10) };
            }
        }
    }
}
