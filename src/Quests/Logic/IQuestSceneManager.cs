/*
 * Scene-level quest manager that starts, finishes and looks up quests by their QuestSchemeSO
 * asset, with an event for each start, finish and update of a Quest. It exposes the active quests,
 * the quest database and a variables controller. It joins the save system through Save and Load,
 * which receive the register controllers, and through AfterLoadCallback as a separate step. It
 * also implements the scene initialize and dispose contracts.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.Core.Quests.Logic
{
    public interface IQuestSceneManager : ILogicManager<ISceneContainer>, IInitializeElement, IDisposeElement
    {
        event Action<Quest> OnStartQuest;
        event Action<Quest> OnFinishQuest;
        event Action<Quest> OnUpdateQuest;
        
        SaveContainerElementRefSO SaveReference { get; }
        IReadOnlyCollection<Quest> ActiveQuests { get; }
        QuestsDatabaseSO Database { get; }
        QuestsVariablesController VariablesController { get; }
        
        void StartQuest(QuestSchemeSO p_questScheme);
        void FinishQuest(QuestSchemeSO p_questScheme);
        Quest GetQuest(QuestSchemeSO p_questScheme);
        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
        void AfterLoadCallback();
    }
}
