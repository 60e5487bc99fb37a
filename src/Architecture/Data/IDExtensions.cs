/*
 * Narrows an ID to its high half at each step: 0x0312ABCD00000001 gives UintID 0x0312ABCD, then
 * UshortID 0x0312, then ByteID 0x03.
 */
namespace ElleLia.Core.Architecture.Data
{
    public static class IDExtensions
    {
        public static UintID GetUintID(this UlongID p_ulongID)
        {
            return new UintID(p_ulongID.Uint1);
        }

        public static UshortID GetUshortID(this UintID p_uintID)
        {
            return new UshortID(p_uintID.Ushort1);
        }

        public static ByteID GetByteID(this UshortID p_ushortID)
        {
            return new ByteID(p_ushortID.Byte1);
        }
    }
}
