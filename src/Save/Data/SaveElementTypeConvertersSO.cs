/*
 * Concrete converter assets: six turn a float or double into an int or uint by rounding, ceiling
 * or flooring, one formats a Guid or a Unity vector or quaternion as text, and two mask an int or
 * long down to a non-negative uint or ulong. Each Convert tests the boxed value against type
 * patterns in turn and returns its target type's default when none match, so an unlisted input
 * type yields 0 or an empty string rather than an error.
 */
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Round To Int")]
    public sealed class RoundToIntTypeConverterSO : SaveElementTypeConverterSO<int, float, double>
    {
        protected override string GetConversionName()
        {
            return "Round To Int";
        }

        /// <summary>
        /// Mathf.RoundToInt sends halfway values to the even integer, so 2.5f gives 2 and 3.5f
        /// gives 4; the result is boxed as int, matching ConvertToType.
        /// </summary>
        public override object Convert(object p_value)
        {
            if(p_value is float f)
            {
                return Mathf.RoundToInt(f);
            }
            else if(p_value is double d)
            {
                // A double is narrowed to float first, so precision beyond float's is lost before
                // rounding: 16777217.0 becomes 16777216f.
                return Mathf.RoundToInt((float)d);
            }

            return 0;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Round To UInt")]
    public sealed class RoundToUIntTypeConverterSO : SaveElementTypeConverterSO<uint, float, double>
    {
        protected override string GetConversionName()
        {
            return "Round To UInt";
        }

        public override object Convert(object p_value)
        {
            if (p_value is float f)
            {
                // A negative result cast to uint in an unchecked context wraps around, so -1.6f
                // rounds to -2 and becomes 4294967294.
                return (uint)Mathf.RoundToInt(f);
            }
            else if (p_value is double d)
            {
                return (uint)Mathf.RoundToInt((float)d);
            }

            // The fallback is boxed as uint (0u), keeping the boxed type equal to ConvertToType.
            return 0u;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Ceil To Int")]
    public sealed class CeilToIntTypeConverterSO : SaveElementTypeConverterSO<int, float, double>
    {
        protected override string GetConversionName()
        {
            return "Ceil To Int";
        }

        public override object Convert(object p_value)
        {
            if (p_value is float f)
            {
                // Ceiling moves toward positive infinity: 2.1f gives 3 and -2.9f gives -2.
                return Mathf.CeilToInt(f);
            }
            else if (p_value is double d)
            {
                return Mathf.CeilToInt((float)d);
            }

            return 0;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Ceil To UInt")]
    public sealed class CeilToUIntTypeConverterSO : SaveElementTypeConverterSO<uint, float, double>
    {
        protected override string GetConversionName()
        {
            return "Ceil To UInt";
        }

        public override object Convert(object p_value)
        {
            if (p_value is float f)
            {
                return (uint)Mathf.CeilToInt(f);
            }
            else if (p_value is double d)
            {
                return (uint)Mathf.CeilToInt((float)d);
            }

            return 0u;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Floor To Int")]
    public sealed class FloorToIntTypeConverterSO : SaveElementTypeConverterSO<int, float, double>
    {
        protected override string GetConversionName()
        {
            return "Floor To Int";
        }

        public override object Convert(object p_value)
        {
            if (p_value is float f)
            {
                // Floor moves toward negative infinity: 2.9f gives 2 and -2.1f gives -3.
                return Mathf.FloorToInt(f);
            }
            else if (p_value is double d)
            {
                return Mathf.FloorToInt((float)d);
            }

            return 0;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Floor To UInt")]
    public sealed class FloorToUIntTypeConverterSO : SaveElementTypeConverterSO<uint, float, double>
    {
        protected override string GetConversionName()
        {
            return "Floor To UInt";
        }

        public override object Convert(object p_value)
        {
            if (p_value is float f)
            {
                // -0.5f floors to -1, which the uint cast wraps to 4294967295.
                return (uint)Mathf.FloorToInt(f);
            }
            else if (p_value is double d)
            {
                return (uint)Mathf.FloorToInt((float)d);
            }

            return 0u;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/Complex Types To String")]
    public sealed class ComplexTypesToStringTypeConverterSO : SaveElementTypeConverterSO<string, System.Guid, Vector2, Vector2Int, Vector3, Vector3Int, Vector4, Quaternion>
    {
        protected override string GetConversionName()
        {
            return "To String";
        }

        /// <summary>
        /// Each type is tested in the order listed and formatted with its own ToString; a Guid
        /// comes out in the hyphenated 32-hex-digit form.
        /// </summary>
        public override object Convert(object p_value)
        {
            if(p_value is System.Guid g)
            {
                return g.ToString();
            }
            else if(p_value is Vector2 v2)
            {
                return v2.ToString();
            }
            else if (p_value is Vector2Int v2i)
            {
                return v2i.ToString();
            }
            else if (p_value is Vector3 v3)
            {
                return v3.ToString();
            }
            else if (p_value is Vector3Int v3i)
            {
                return v3i.ToString();
            }
            else if (p_value is Vector4 v4)
            {
                return v4.ToString();
            }
            else if (p_value is Quaternion q)
            {
                return q.ToString();
            }

            // Null or any other type gives an empty string.
            return "";
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Int (ignore MSB)")]
    public sealed class IgnoreLastBitToIntTypeConverterSO : SaveElementTypeConverterSO<uint, int, long>
    {
        protected override string GetConversionName()
        {
            return "To UInt (Ignore MSB)";
        }

        public override object Convert(object p_value)
        {
            if(p_value is int i32)
            {
                // Masking with int.MaxValue clears bit 31, so -1 becomes 2147483647 while
                // non-negative values pass unchanged.
                return (uint)(i32 & int.MaxValue);
            }
            else if(p_value is long i64)
            {
                // For a long the mask keeps only the low 31 bits, not just the value without its
                // top bit: 0x100000005 gives 5.
                return (uint)(i64 & int.MaxValue);
            }

            return 0u;
        }
    }

    [CreateAssetMenu(menuName = "Core/Save/Element Type Converter/To Long (ingore MSB)")]
    public sealed class IgnoreLastBitToLongTypeConverterSO : SaveElementTypeConverterSO<ulong, int, long>
    {
        protected override string GetConversionName()
        {
            return "To Long (Ingore MSB)";
        }

        public override object Convert(object p_value)
        {
            if (p_value is int i32)
            {
                // An int is masked to 31 bits before widening, so -1 gives 2147483647, not a
                // 64-bit value.
                return (ulong)(i32 & int.MaxValue);
            }
            else if (p_value is long i64)
            {
                // A long loses only bit 63: -1L gives 9223372036854775807.
                return (ulong)(i64 & long.MaxValue);
            }

            return 0ul;
        }
    }
}
