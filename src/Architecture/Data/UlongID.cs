/*
 * Wraps a ulong as a serializable ID and exposes its 32-bit, 16-bit and 8-bit parts from high to
 * low. It can be built from hex text, two uints, eight bytes or 64 bits. GetUintID takes the high
 * uint, while IsEntityDynamic reads a flag bit in the low uint.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    [Serializable]
    public struct UlongID
    {
        [SerializeField] private ulong _value;
        
        public ulong Value => _value;

        public string ToHex() => $"0x{Value:X16}";
        
        /// <summary>
        /// For 0x0312ABCD80000001, Uint1 is 0x0312ABCD and Uint2 is 0x80000001, whose bit 31 makes
        /// IsEntityDynamic true.
        /// </summary>
        public uint Uint1 => (uint)((Value >> 32) & 0xFFFFFFFF); 
        public uint Uint2 => (uint)(Value & 0xFFFFFFFF);

        #region InnerUints

        public ushort Ushort1 => (ushort)((Value >> 48) & 0xFFFF);
        public ushort Ushort2 => (ushort)((Value >> 32) & 0xFFFF);
        public ushort Ushort3 => (ushort)((Value >> 16) & 0xFFFF);
        public ushort Ushort4 => (ushort)(Value & 0xFFFF);
        
        /// <summary>
        /// Byte1 is the top byte and Byte8 the bottom, so for the value above Byte1 is 0x03 and
        /// Byte8 is 0x01.
        /// </summary>
        public byte Byte1 => (byte)((Value >> 56) & 0xFF);
        public byte Byte2 => (byte)((Value >> 48) & 0xFF);
        public byte Byte3 => (byte)((Value >> 40) & 0xFF);
        public byte Byte4 => (byte)((Value >> 32) & 0xFF);
        public byte Byte5 => (byte)((Value >> 24) & 0xFF);
        public byte Byte6 => (byte)((Value >> 16) & 0xFF);
        public byte Byte7 => (byte)((Value >> 8) & 0xFF);
        public byte Byte8 => (byte)(Value & 0xFF);

        #endregion
        
        public UlongID(ulong p_id)
        {
            _value = p_id;
        }
        
        /// <summary>
        /// p_uint1 fills the high 32 bits and p_uint2 the low 32 bits.
        /// </summary>
        public UlongID(uint p_uint1, uint p_uint2)
        {
            _value = p_uint1;
            _value = (_value << 32) | p_uint2;
        }
        
        public UlongID(ReferenceID p_refID)
        {
            // Parses HexId in base 16 and accepts the "0x" prefix; a value beyond the ulong range
            // throws OverflowException.
            _value = Convert.ToUInt64(p_refID.HexId, 16);
        }
        
        public UlongID(byte[] p_bytes)
        {
            if (p_bytes.Length != 8)
            {
                throw new ArgumentException($"bytes array length is wrong: {p_bytes.Length}! It must be equal to 8 bytes!");
            }
                
            // The array must hold exactly 8 bytes, and BitConverter takes them in the machine's
            // byte order.
            _value = BitConverter.ToUInt64(p_bytes, 0);
        }
        
        public UlongID(bool[] p_bits)
        {
            if (p_bits.Length != 64)
            {
                throw new ArgumentException($"bool array length is wrong: {p_bits.Length}! It must be equal to 64 bits!");
            }
                
            ulong l_intValue = 0;

            for (int i = 0; i < p_bits.Length; i++)
            {
                if (p_bits[i])
                {
                    // The 1ul literal is needed because shifts reach 63; index 0 sets the top bit.
                    l_intValue |= 1ul << (p_bits.Length - 1 - i);
                }
            }
            
            _value = l_intValue;
        }
        
        public static bool operator ==(UlongID p_1, UlongID p_2) => p_1.Value == p_2.Value;
        
        public static bool operator !=(UlongID p_1, UlongID p_2) => !(p_1 == p_2);

        public override bool Equals(object obj)
        {
            if (obj is UlongID p_id)
            {
                return Equals(p_id);
            }
            
            return false;
        }
        
        public bool Equals(UlongID p_id) => p_id == this;
        
        public override int GetHashCode() => HashCode.Combine(_value);
        
        public override string ToString() => ToHex();
    }
}
