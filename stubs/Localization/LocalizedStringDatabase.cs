// Stand-in for Unity Localization's LocalizedStringDatabase (com.unity.localization, not rebuilt):
// string tables held in memory per locale and table name, which the host fills. A lookup reads the
// given locale's table, or the selected locale's; a missing locale, table or entry gives a
// "No translation found" message naming the entry and the table.
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<(Locale, string), Dictionary<string, string>> _tables =
            new Dictionary<(Locale, string), Dictionary<string, string>>();

        /// <summary>The table used when none is given. Set by the host; src never sets it.</summary>
        public TableReference DefaultTable { get; set; }

        public string GetLocalizedString(TableEntryReference tableEntryReference, Locale locale = null) =>
            GetLocalizedString(DefaultTable, tableEntryReference, locale);

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference,
            Locale locale = null)
        {
            if (locale == null) locale = LocalizationSettings.SelectedLocale;
            if (tableReference.IsEmpty) tableReference = DefaultTable;

            var key = tableEntryReference.Key;
            if (locale != null && key != null
                && _tables.TryGetValue((locale, tableReference.Name ?? ""), out var table)
                && table.TryGetValue(key, out var text))
            {
                return text;
            }

            return $"No translation found for '{key}' in {tableReference.Name}";
        }

        /// <summary>
        /// Host-only: src never calls it. Fills the string table named tableName for one locale with
        /// these key/text entries, replacing that table's previous entries.
        /// </summary>
        public void SetTable(Locale locale, string tableName, IDictionary<string, string> entries)
        {
            _tables[(locale, tableName ?? "")] = new Dictionary<string, string>(entries);
        }
    }
}
