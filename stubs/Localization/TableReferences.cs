// Stand-in for Unity Localization's TableReference and TableEntryReference (com.unity.localization,
// not rebuilt): a table named by its collection name and an entry named by its key, both made from a
// string. An unset reference is empty.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference
    {
        [SerializeField]
        private string m_TableCollectionName;

        internal string Name => m_TableCollectionName;
        internal bool IsEmpty => string.IsNullOrEmpty(m_TableCollectionName);

        public static implicit operator TableReference(string tableCollectionName) =>
            new TableReference { m_TableCollectionName = tableCollectionName };
    }

    [Serializable]
    public struct TableEntryReference
    {
        [SerializeField]
        private string m_Key;

        internal string Key => m_Key;
        internal bool IsEmpty => string.IsNullOrEmpty(m_Key);

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };
    }
}
