/*
 * Wraps a uint as a serializable ID whose halves and bytes are exposed from high to low. It can be
 * built from hex text, two ushorts, four bytes or 32 bits. GetUshortID and DatabasesContainer
 * treat the high ushort of an element ID as its database ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ElleLia.Core.Architecture.Data
{
    [Serializable]
    public struct UintID
    {
        [SerializeField] private uint _value;
        
        public uint Value => _value;
        public string ToHex() => $"0x{Value:X8}";

        /// <summary>
        /// For 0x12345678, Ushort1 is 0x1234, Ushort2 is 0x5678, Byte1 is 0x12 and Byte4 is 0x78.
        /// </summary>
        public ushort Ushort1 => (ushort)((Value >> 16) & 0xFFFF);
        public ushort Ushort2 => (ushort)(Value & 0xFFFF);
        public byte Byte1 => (byte)((Value >> 24) & 0xFF);
        public byte Byte2 => (byte)((Value >> 16) & 0xFF);
        public byte Byte3 => (byte)((Value >> 8) & 0xFF);
        public byte Byte4 => (byte)(Value & 0xFF);
        
        public UintID(uint p_value)
        {
            _value = p_value;
        }
        
        public UintID(ReferenceID p_refID)
        {
            _value = Convert.ToUInt32(p_refID.HexId, 16);
        }

        /// <summary>
        /// p_ushort1 becomes the high half, so (0x0012, 0x0034) gives 0x00120034.
        /// </summary>
        public UintID(ushort p_ushort1, ushort p_ushort2)
        {
            _value = p_ushort1;
            _value = (_value << 16) | p_ushort2;
        }
        
        public UintID(byte p_b1, byte p_b2, byte p_b3, byte p_b4)
        {
            byte[] l_bytes = { p_b1, p_b2, p_b3, p_b4 };
            // BitConverter reads the array in the machine's byte order, so on a little-endian
            // machine p_b1 ends up as Byte4.
            _value = BitConverter.ToUInt32(l_bytes);
        }


        public UintID(IReadOnlyList<bool> p_bits)
        {
            if (p_bits.Count != 32)
            {
                throw new ArgumentException($"List count is wrong: {p_bits.Count}! It must be equal to 32 bits!");
            }
                
            uint l_intValue = 0;

            for (int i = 0; i < p_bits.Count; i++)
            {
                if (p_bits[i])
                {
                    // The 1u literal keeps the shift unsigned, so index 0 can set bit 31.
                    l_intValue |= 1u << (p_bits.Count - 1 - i);
                }
            }
            
            _value = l_intValue;
        }
        
        public static bool operator ==(UintID p_1, UintID p_2) => p_1.Value == p_2.Value;
        
        public static bool operator !=(UintID p_1, UintID p_2) => !(p_1 == p_2);

        public override bool Equals(object obj)
        {
            if (obj is UintID p_id)
            {
                return Equals(p_id);
            }
            
            return false;
        }
        
        public bool Equals(UintID p_id) => p_id == this;
        
        public override int GetHashCode() => HashCode.Combine(_value);
        
        /// <summary>
        /// Returns the hex form, so interpolating a UintID prints text such as "0x00120034".
        /// </summary>
        public override string ToString() => ToHex();
    }
}
