/*
 * Serialized asset that pairs a quest scheme with the save container definition used for it, plus
 * a list of further save container definitions; QuestIsNull reports whether no scheme is assigned.
 */
namespace ElleLia.Core.Quests.Data
{
    using ElleLia.Core.Save.Data;
    using System.Collections.Generic;
    using UnityEngine;

    public class QuestSchemeSaveContainerSO : ScriptableObject
    {
        public bool QuestIsNull => this._quest == null;
        public QuestSchemeSO QuestScheme => this._quest;
        public SaveContainerDefinitionSO SaveContainer => this._baseSaveContainer;
        [SerializeField] private QuestSchemeSO _quest;
        [SerializeField] private SaveContainerDefinitionSO _baseSaveContainer;
        [SerializeField] private List<SaveContainerDefinitionSO> _nodeSaveContainers;

        private void QuestChangedHandler()
        {
        }
    }
}
