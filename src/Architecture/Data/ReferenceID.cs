/*
 * Stores an ID as normalized hex text that the ID structs parse back. The setter cleans every
 * value assigned to it, and the getter turns an empty value into "0x0".
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    [Serializable]
    public class ReferenceID
    {
        [SerializeField] private string _hexID;
        public string HexId
        {
            get
            {
                // Assigns through the setter, so the stored value becomes "0x0" and parses to
                // zero.
                if (string.IsNullOrEmpty(_hexID))
                {
                    HexId = "0x0";
                }
                return _hexID;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _hexID = string.Empty;
                }
                else
                {
                    // Special characters are removed first; GetValidatedHexString then keeps the
                    // hex digits, uppercases them and adds "0x".
                    _hexID = IDUtils.GetValidatedHexString(TextUtility.RemoveSpecialCharacters(value));
                }
            }
        }
        
        /// <summary>
        /// The hex width follows the source type: a ByteID of 10 stores "0x0A", while a UintID of
        /// 10 stores "0x0000000A".
        /// </summary>
        public ReferenceID(ByteID p_byteID)
        {
            HexId = p_byteID.ToHex();
        }

        public ReferenceID(UshortID p_ushortID)
        {
            HexId = p_ushortID.ToHex();
        }
        
        public ReferenceID(UintID p_uintID)
        {
            HexId = p_uintID.ToHex();
        }
        
        public ReferenceID(UlongID p_ulongID)
        {
            HexId = p_ulongID.ToHex();
        }

        private bool IsValid()
        {
            // Reading HexId replaces an empty value with "0x0" first, so an empty stored value
            // counts as valid.
            return !string.IsNullOrEmpty(HexId) && IDUtils.IsHexStringValidID(HexId);
        }
        
        private bool IsNotValid()
        {
            return !IsValid();
        }

        private void ValidateHex()
        {
            HexId = _hexID;
        }
    }
}
