/*
 * Wraps a single byte as an identifier that Unity can serialize into assets. It can be built from
 * a byte, from a ReferenceID's hex text or from eight bits. Equality and hashing compare only the
 * stored value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    [Serializable]
    public struct ByteID
    {
        [SerializeField] private byte _value;
        
        public byte Value => _value;

        /// <summary>
        /// Formats as "0x" followed by two uppercase hex digits, so 10 gives "0x0A".
        /// </summary>
        public string ToHex() => $"0x{Value:X2}";
        
        public ByteID(byte p_value)
        {
            _value = p_value;
        }
        
        public ByteID(ReferenceID p_refID)
        {
            // Parses HexId in base 16, which accepts the "0x" prefix; a value above 0xFF throws
            // OverflowException.
            _value = Convert.ToByte(p_refID.HexId, 16);
        }
        
        
        public ByteID(IReadOnlyList<bool> p_bits)
        {
            if (p_bits.Count != 8)
            {
                throw new ArgumentException($"List count is wrong: {p_bits.Count}! It must be equal to 8 bits!");
            }
                
            int l_intValue = 0;

            // Index 0 is the most significant bit, so
            // [true,false,false,false,false,false,false,true] gives 0x81.
            for (int i = 0; i < p_bits.Count; i++)
            {
                if (p_bits[i])
                {
                    l_intValue |= 1 << (p_bits.Count - 1 - i);
                }
            }
            
            _value = Convert.ToByte(l_intValue);
        }
        
        public static bool operator ==(ByteID p_1, ByteID p_2) => p_1.Value == p_2.Value;
        
        public static bool operator !=(ByteID p_1, ByteID p_2) => !(p_1 == p_2);

        public override bool Equals(object obj)
        {
            if (obj is ByteID p_id)
            {
                return Equals(p_id);
            }
            
            return false;
        }
        
        public bool Equals(ByteID p_id) => p_id.Value == _value;
        
        public override int GetHashCode() => HashCode.Combine(_value);
        
    }
}
