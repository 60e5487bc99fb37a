/*
 * Asset database of quest schemes, also carrying a lookup from each scheme to the save container
 * asset that holds its state.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using UnityEngine;

namespace ElleLia.Core.Quests.Data
{
    /// <summary>
    /// 
    /// This scriptable class is database of quests.
    /// 
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Databases/Quests database")]
    public sealed class QuestsDatabaseSO : DatabaseSO<QuestSchemeSO>
    {
        [field: SerializeField]
        public override QuestSchemeSO[] Elements { get; set; }

        [field: SerializeField]
        public Dictionary<QuestSchemeSO, QuestSchemeSaveContainerSO> QuestToSaveContainer { get; private set; }

        private void ElementsListChangedHandler()
        {
        }
    }
}
