// Stand-in for Unity Localization's LocalizedReference and LocalizedString (com.unity.localization, not
// rebuilt): a table reference and an entry reference, kept in serialized fields as a data asset holds
// them. GetLocalizedString reads the entry from the selected locale's table.
using System;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField]
        private TableReference m_TableReference;

        [SerializeField]
        private TableEntryReference m_TableEntryReference;

        internal TableReference Table
        {
            get => m_TableReference;
            set => m_TableReference = value;
        }

        internal TableEntryReference Entry
        {
            get => m_TableEntryReference;
            set => m_TableEntryReference = value;
        }

        /// <summary>True unless both a table and an entry are set.</summary>
        public bool IsEmpty => m_TableReference.IsEmpty || m_TableEntryReference.IsEmpty;
    }

    [Serializable]
    public class LocalizedString : LocalizedReference
    {
        /// <summary>An empty reference, as a new serialized field starts.</summary>
        public LocalizedString()
        {
        }

        /// <summary>
        /// Sets the table and entry as the inspector does for a data asset. Host-only here: src never
        /// calls it; the host and tests use it to fill LocalizedString fields.
        /// </summary>
        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            Table = tableReference;
            Entry = entryReference;
        }

        /// <summary>The entry's text in the selected locale's table (an empty table reference means the default table).</summary>
        public string GetLocalizedString() => LocalizationSettings.StringDatabase.GetLocalizedString(Table, Entry);
    }
}
