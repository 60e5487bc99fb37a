using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.Core.Quests.Data
{
    /// <summary>
    /// 
    /// This scriptable class is scheme of quests.
    /// 
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Schemes/Quests/Quest scheme")]
    public class QuestSchemeSO : DatabaseElementSO
    {
        /// <summary>
        /// Guid is not a Unity-serializable type, so this value may be regenerated on each load
        /// rather than stay stable.
        /// </summary>
        [SerializeField]
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Quest Name
        /// </summary>
        [SerializeField]
        private LocalizedString _name;

        /// <summary>
        /// Quest Description
        /// </summary>
        [SerializeField]
        private LocalizedString _description;

        /// <summary>
        /// Check if the quest should be lock a startup
        /// </summary>
        [SerializeField]
        private bool _lockedAtStartup;

        /// <summary>
        /// Start nodes of (linear) quest
        /// </summary>
        [SerializeField, SerializeReference, Space] 
        private QuestNode[] _startNodes =
            new QuestNode[] { };

        /// <summary>
        /// An unset localized string gives an empty name instead of a lookup error.
        /// </summary>
        public override string ElementName =>
            !_name.IsEmpty ? _name.GetLocalizedString() : "";

        public Guid GUID => _guid;

        public string Description =>
            !_description.IsEmpty ? _description.GetLocalizedString() : "";

        // Quest Startup
        public bool LockedAtStartup => _lockedAtStartup;

        /// <summary>
        /// Roots of the quest graph; they are activated as visible steps when the quest activates.
        /// </summary>
        public QuestNode[] Nodes => _startNodes;
    }
}
