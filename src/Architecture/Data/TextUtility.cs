using System.Linq;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Text helpers for identifiers typed by hand.
    /// </summary>
    public static class TextUtility
    {
        /// <summary>
        /// Keeps only letters and digits. For example, " 0x1g-2f" gives "0x1g2f".
        /// </summary>
        public static string RemoveSpecialCharacters(string p_text)
        {
            return new string(p_text.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
