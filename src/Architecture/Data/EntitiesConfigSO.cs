/*
 * Empty ScriptableObject asset type with no fields, creatable from the Core/Entities menu.
 */
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{ 
    [CreateAssetMenu(menuName = "Core/Entities/Entities Scene Config")]
    public class EntitiesConfigSO : ScriptableObject { }
}
