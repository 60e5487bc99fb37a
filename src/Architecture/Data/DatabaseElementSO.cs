/*
 * Base asset for a database entry: an abstract name plus a serialized 32-bit ID, hidden from the
 * inspector and exposed both as a value and as eight-digit hex text.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public abstract class DatabaseElementSO : SerializedScriptableObject, IDatabaseElement
    {
        [SerializeField, HideInInspector] protected UintID _elementId;
        
        public abstract string ElementName { get; }
        
        public string HexID => _elementId.ToHex();

        public UintID ElementID
        {
            get => _elementId;
            set => _elementId = value;
        }
    }
}
