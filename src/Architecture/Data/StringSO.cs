/*
 * Asset holding one string, creatable from the editor's Create menu.
 */
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
	[CreateAssetMenu(menuName = "Core/Data Types SO/String SO")]
	public class StringSO : ScriptableObject
	{
		public string String;
	}
}
