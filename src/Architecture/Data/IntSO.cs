/*
 * Asset holding one int, creatable from the editor's Create menu.
 */
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{ 
    [CreateAssetMenu(menuName = "Core/Data Types SO/Int SO")]
    public class IntSO : ScriptableObject
    {
        public int Int;
    }

}
