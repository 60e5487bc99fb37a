/*
 * Asset holding one float, creatable from the editor's Create menu.
 */
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{ 
    [CreateAssetMenu(menuName = "Core/Data Types SO/Float SO")]
    public class FloatSO : ScriptableObject
    {
        public float Float;
    }

}
