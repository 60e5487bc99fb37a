// Stand-in for Unity Localization's LocalizationSettings (com.unity.localization, not rebuilt): the
// selected locale, which raises SelectedLocaleChanged when it changes, and the string database.
// Nothing is selected until the host sets SelectedLocale.
using System;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings : ScriptableObject
    {
        private static Locale s_selectedLocale;

        /// <summary>Raised with the new locale each time SelectedLocale changes to another object.</summary>
        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get => s_selectedLocale;
            set
            {
                if (ReferenceEquals(s_selectedLocale, value)) return;
                s_selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        /// <summary>The string tables. The host may set a new database to start from empty tables.</summary>
        public static LocalizedStringDatabase StringDatabase { get; set; } = new LocalizedStringDatabase();
    }
}
