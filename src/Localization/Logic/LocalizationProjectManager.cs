/*
 * Thin wrapper over the static LocalizationSettings. It forwards locale changes as
 * OnLocaleChanged, sets the selected locale and looks up strings in the string database. The
 * constructor subscribes to the settings event, and InitializeElement pushes the current locale
 * once to existing listeners. DisposeElement unsubscribes and drops every listener.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.Localization.Logic
{
    public class LocalizationProjectManager : LogicManager<IProjectContainer>, ILocalizationProjectManager
    {
        public Locale Locale => LocalizationSettings.SelectedLocale;

        public event Action<Locale> OnLocaleChanged;


        public LocalizationProjectManager(IProjectContainer p_container) : base(p_container)
        {
            LocalizationSettings.SelectedLocaleChanged += ChangedLocaleHandler;
        }

        public void InitializeElement()
        {
            ChangedLocaleHandler(Locale);
        }

        public void DisposeElement()
        {
            LocalizationSettings.SelectedLocaleChanged -= ChangedLocaleHandler;
            OnLocaleChanged = null;
        }

        public void SetLocale(Locale p_locale)
        {
            // When the locale changes, SelectedLocaleChanged reaches subscribers through
            // ChangedLocaleHandler.
            LocalizationSettings.SelectedLocale = p_locale;
        }

        public string GetLocalizedText(string p_tableName, string p_key)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(p_tableName, p_key);
        }

        public string GetLocalizedText(string p_key)
        {
            return LocalizationSettings.StringDatabase.GetLocalizedString(p_key);
        }

        private void ChangedLocaleHandler(Locale p_locale)
        {
            OnLocaleChanged?.Invoke(p_locale);
        }
    }
}
