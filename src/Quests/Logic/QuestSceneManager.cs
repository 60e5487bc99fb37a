/*
 * Keeps one Quest object per scheme in the quests database for a scene, wires each quest to its
 * handlers and to the shared variables controller, and tracks which quests are active. Unlocked
 * schemes are wired and activated during initialization, while locked ones are wired only when
 * StartQuest is called. Quest start, update and finish events come back through the private
 * handlers, which maintain the active list and re-raise the events as this manager's own. The save
 * controller calls Save and Load through callbacks registered in InitializeElement, and Load
 * rebuilds every quest before AfterLoadCallback restarts and activates them.
 */
namespace ElleLia.Core.Quests.Logic
{
    using System;
    using System.Collections.Generic;
    using Architecture.Data;
    using Architecture.Logic;
    using UnityEngine;
    using ElleLia.Core.Quests.Data;
    using System.Linq;
    using Save.Data;
    using Save.Logic;

    public sealed class QuestSceneManager : LogicManager<ISceneContainer>, IQuestSceneManager
    {
        /// <summary>
        ///     Save data.
        /// </summary>
        public SaveContainerElementRefSO SaveReference => this._saveReference;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public IReadOnlyCollection<Quest> Quests => this._quests;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public IReadOnlyCollection<Quest> ActiveQuests => this._activeQuests;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public QuestsDatabaseSO Database => this._questsDatabase;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public QuestsVariablesController VariablesController => this._variablesController;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public event Action<Quest> OnStartQuest;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public event Action<Quest> OnFinishQuest;

        /// <inheritdoc cref="IQuestSceneManager"/>
        public event Action<Quest> OnUpdateQuest;

        /// <summary>
        /// Every initialized quest shares this one variables controller, including the quests
        /// rebuilt by Load.
        /// </summary>
        private readonly QuestsVariablesController _variablesController = new QuestsVariablesController();

        /// <summary>
        ///     <inheritdoc cref="IContainerElement"/>
        /// </summary>
        public QuestSceneManager(ISceneContainer p_container, SaveContainerElementRefSO p_saveReference) : base(p_container)
        {
            this._saveReference = p_saveReference;
            // Both lookups run at construction, so the project container must already hold the
            // entities manager and the quests database.
            this._entities = this.Container.Project.GetElement<IEntitiesProjectManager>();
            this._questsDatabase = this.Container.Project.Databases.GetElement<QuestsDatabaseSO>();
        }

        private readonly SaveContainerElementRefSO _saveReference;

        private readonly List<Quest> _quests = new List<Quest>();

        private readonly List<Quest> _activeQuests = new List<Quest>();
        private readonly IEntitiesProjectManager _entities;
        private readonly QuestsDatabaseSO _questsDatabase;
        private IObjectContainer _playerContainer;

        private SaveController _saveController;

        /// <summary>
        ///     <inheritdoc cref="IInitializeElement"/>
        /// </summary>
        public void InitializeElement()
        {
            this._playerContainer = this.Container.Project.Player;
            // Save and Load stay registered with the save controller under the save reference
            // until DisposeElement unregisters them.
            this._saveController = this.Container.Project.GetElement<ISaveProjectManager>().Controller;
            this._saveController.SubscribeCallbacks(this._saveReference, this.Save, this.Load);

            // When the player has an installer that is not initialized yet, quest creation waits
            // for its OnContainerInstalled event, so quests never see an uninstalled player
            // container.
            if (this._playerContainer.GameObject.GetComponent<ObjectInstaller>() is { Initialized: false } installer)
            {
                installer.OnContainerInstalled += this.PlayerInitializedHandler;
                return;
            }

            this.InitializeQuests();
        }

        /// <summary>
        ///     <inheritdoc cref="IDisposeElement"/>
        /// </summary>
        public void DisposeElement()
        {
            // Every quest is disposed before the list is cleared.
            foreach (Quest quest in this._quests)
            {
                quest.Dispose();
            }

            this._quests.Clear();
            this._saveController.UnsubscribeCallbacks(this._saveReference, this.Save, this.Load);
        }

        /// <inheritdoc cref="IQuestSceneManager"/>
        public void StartQuest(QuestSchemeSO p_questScheme)
        {
            Quest quest = this.GetQuest(p_questScheme);
            // A scheme that is not in the database, or a quest that is already active, is ignored.
            if (quest == null || this._activeQuests.Contains(quest))
            {
                return;
            }

            quest.PlayerContainer = this._playerContainer;

            // Locked quests are not wired at initialization, so here their handlers are subscribed
            // and they are initialized and activated before starting; unlocked quests were already
            // wired in InitializeQuests or Load.
            if (quest.Scheme.LockedAtStartup)
            {
                quest.OnStart += this.StartQuestHandler;
                quest.OnFinish += this.FinishQuestHandler;
                quest.OnUpdate += this.UpdateQuestHandler;
                quest.Initialize(this._variablesController);
                quest.Activate();
            }

            // The quest is added to the active list in StartQuestHandler, not here.
            quest.Start();
        }

        /// <inheritdoc cref="IQuestSceneManager"/>
        public void FinishQuest(QuestSchemeSO p_questScheme)
        {
            Quest quest = this.GetQuest(p_questScheme);
            // Only active quests can be finished; when the quest raises OnFinish,
            // FinishQuestHandler disposes it and drops it from the active list.
            if (quest == null || this._activeQuests.Contains(quest) == false)
            {
                return;
            }

            quest.Finish();
        }

        /// <inheritdoc cref="IQuestSceneManager"/>
        public Quest GetQuest(QuestSchemeSO p_questScheme)
        {
            // Schemes are compared by reference in a linear search, and the result is null before
            // any quests exist, for example while initialization waits for the player installer.
            foreach (Quest quest in this._quests)
            {
                if (quest.Scheme == p_questScheme)
                {
                    return quest;
                }
            }

            return null;
        }

        private void InitializeQuests()
        {
            // Quests are created in database order, and every scheme gets a Quest object even when
            // it is locked.
            foreach (QuestSchemeSO questScheme in this._questsDatabase.Elements)
            {
                Quest quest = new Quest(questScheme)
                {
                    PlayerContainer = this._playerContainer
                };

                if (questScheme.LockedAtStartup == false)
                {
                    quest.OnStart += this.StartQuestHandler;
                    quest.OnFinish += this.FinishQuestHandler;
                    quest.OnUpdate += this.UpdateQuestHandler;
                    quest.Initialize(this._variablesController);
                    quest.Activate();
                }

                this._quests.Add(quest);
            }
        }

        private void PlayerInitializedHandler(ObjectInstaller p_installer)
        {
            // One-shot, so the installer does not keep this manager alive after its scene.
            p_installer.OnContainerInstalled -= this.PlayerInitializedHandler;
            this.InitializeQuests();
        }

        private void StartQuestHandler(Quest p_quest)
        {
            if (this._activeQuests.Contains(p_quest) == false)
            {
                this._activeQuests.Add(p_quest);
            }

            this.OnStartQuest?.Invoke(p_quest);
        }

        private void FinishQuestHandler(Quest p_quest)
        {
            p_quest.Dispose();
            this._activeQuests.Remove(p_quest);
            this.OnFinishQuest?.Invoke(p_quest);
        }

        private void UpdateQuestHandler(Quest p_quest) => this.OnUpdateQuest?.Invoke(p_quest);

        public void Save(ISaveRegisterController p_register)
        {
            // Runtime registers from earlier saves are cleared first, so each save holds one fresh
            // register per current quest.
            p_register.RemoveAllRuntimeElements();
            Dictionary<UintID, Guid> questLookup = new Dictionary<UintID, Guid>();
            foreach (Quest quest in this._quests)
            {
                Guid registerGUID = p_register.CreateRuntimeRegister(Quest.SAVE_REGISTER_ID);
                // Every quest's scheme needs an entry in the database's QuestToSaveContainer
                // mapping.
                SaveContainerDefinitionSO saveContainer = this._questsDatabase.QuestToSaveContainer[quest.Scheme].SaveContainer;
                // The quest's own data is written by this callback, into the save container found
                // for its scheme, not here.
                p_register.SubscribeRuntimeRegisterSaveCallback(registerGUID, (ISaveRegisterController register) => { quest.Save(register, saveContainer); });
                questLookup[quest.Scheme.ElementID] = registerGUID;
            }

            // Slot 0 holds the GUIDs of the active quests, and slot 1 maps each scheme's ElementID
            // to its register GUID; Load reads the same slots. For example, with quests A and B
            // and only A active, slot 0 is [A.GUID] and slot 1 is {A.ElementID: gA, B.ElementID:
            // gB}.
            p_register.SetValue(0, this._activeQuests.Select(x => x.Scheme.GUID).ToArray());
            p_register.SetValue(1, questLookup);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Old quest objects are disposed, so they drop their handlers on the step assets, before
            // being rebuilt from the database.
            foreach (Quest quest in this._quests)
            {
                quest.Dispose();
            }

            this._activeQuests.Clear();
            this._quests.Clear();

            // The slot types must match what Save wrote: a Guid array in slot 0 and the
            // ElementID-to-register map in slot 1.
            HashSet<Guid> activeQuestGuids = p_register.GetValue<Guid[]>(0).ToHashSet();
            var questLookup = p_register.GetValue<Dictionary<UintID, Guid>>(1);
            foreach (QuestSchemeSO questScheme in this._questsDatabase.Elements)
            {
                Quest quest = new Quest(questScheme)
                {
                    PlayerContainer = this._playerContainer
                };

                // As in InitializeQuests, unlocked quests get handlers and are initialized, and so do
                // the saved active ones; other locked quests wait for StartQuest.
                bool isActive = activeQuestGuids.Contains(questScheme.GUID);
                if (questScheme.LockedAtStartup == false || isActive)
                {
                    quest.OnStart += this.StartQuestHandler;
                    quest.OnFinish += this.FinishQuestHandler;
                    quest.OnUpdate += this.UpdateQuestHandler;
                    quest.Initialize(this._variablesController);
                }

                // Saved active quests are added to the list directly, without StartQuestHandler,
                // so their OnStartQuest waits for AfterLoadCallback.
                if (isActive)
                {
                    this._activeQuests.Add(quest);
                }

                // A scheme that is missing from the save is still rebuilt and kept, only without
                // saved state.
                if (questLookup.TryGetValue(questScheme.ElementID, out Guid registerGUID))
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(registerGUID, quest.Load);
                }
                else
                {
                    Debug.LogError($"Quest {questScheme.ElementName} [{questScheme.ElementID}] doesnt exist in save!");
                }

                this._quests.Add(quest);
            }

            // Restarting and activation are deferred to AfterLoadCallback.
            p_register.SubscribePostLoadedCallback(this.AfterLoadCallback);
        }

        public void AfterLoadCallback()
        {
            // A restarted quest is already in the active list, so StartQuestHandler only raises
            // OnStartQuest and the list is not changed while it is being iterated.
            foreach (Quest quest in this._activeQuests)
            {
                // Only quests that were started and are not yet finished are restarted.
                if (quest.IsStarted == false || quest.IsFinished)
                {
                    continue;
                }

                quest.Start();
                this.StartQuestHandler(quest);
            }

            foreach (Quest quest in this._quests)
            {
                // Finished quests still get AfterLoad but are not activated, nor are the locked
                // quests that Load left for StartQuest.
                if (quest.IsFinished == false && (quest.Scheme.LockedAtStartup == false || this._activeQuests.Contains(quest)))
                {
                    quest.Activate();
                }

                // AfterLoad runs for every quest, whether locked, finished or neither.
                quest.AfterLoad();
            }
        }
    }
}
