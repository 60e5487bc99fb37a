// Stand-in for Unity Localization's Locale (com.unity.localization, not rebuilt): a ScriptableObject
// that names one language. String tables are kept per Locale object (see LocalizedStringDatabase).
namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        /// <summary>
        /// Host-only: src never calls it. Makes a locale whose name is the given code, e.g. "fr".
        /// </summary>
        public static Locale CreateLocale(string code)
        {
            var locale = CreateInstance<Locale>();
            locale.name = code;
            return locale;
        }
    }
}
