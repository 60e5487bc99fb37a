/*
 * Wraps a ushort as a serializable database ID and exposes its high and low bytes. It can be built
 * from hex text, two bytes or 16 bits. DatabaseUtils casts the high byte to a GameType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    [Serializable]
    public struct UshortID
    {
        [SerializeField] private ushort _value;
        
        public ushort Value => _value;
        public string ToHex() => $"0x{Value:X4}";

        /// <summary>
        /// For 0x0312, Byte1 is 0x03 and Byte2 is 0x12.
        /// </summary>
        public byte Byte1 => (byte)((Value >> 8) & 0xFF);
        public byte Byte2 => (byte)(Value & 0xFF);

        public UshortID(ushort p_value)
        {
            _value = p_value;
        }
        
        public UshortID(ReferenceID p_refID)
        {
            _value = Convert.ToUInt16(p_refID.HexId, 16);
        }

        public UshortID(byte p_byte1, byte p_byte2)
        {
            _value = p_byte1;
            // The shift promotes to int, so the result is cast back to ushort; (0x03, 0x12) gives
            // 0x0312.
            _value = (ushort)((_value << 8) | p_byte2);
        }
        
        public UshortID(IReadOnlyList<bool> p_bits)
        {
            if (p_bits.Count != 16)
            {
                throw new ArgumentException($"List count is wrong: {p_bits.Count}! It must be equal to 16 bits!");
            }
                
            int l_intValue = 0;

            // Index 0 is the most significant bit; the int total reaches at most 0xFFFF, so the
            // ushort conversion always fits.
            for (int i = 0; i < p_bits.Count; i++)
            {
                if (p_bits[i])
                {
                    l_intValue |= 1 << (p_bits.Count - 1 - i);
                }
            }
            
            _value = Convert.ToUInt16(l_intValue);
        }
        
        public static bool operator ==(UshortID p_1, UshortID p_2) => p_1.Value == p_2.Value;
        
        public static bool operator !=(UshortID p_1, UshortID p_2) => !(p_1 == p_2);

        public override bool Equals(object obj)
        {
            if (obj is UshortID p_id)
            {
                return Equals(p_id);
            }
            
            return false;
        }
        
        /// <summary>
        /// Compares only the raw values, which DatabasesContainer relies on when it matches
        /// DatabaseID.
        /// </summary>
        public bool Equals(UshortID p_id) => p_id == this;
        
        public override int GetHashCode() => HashCode.Combine(_value);
        
        public override string ToString() => ToHex();
    }
}
