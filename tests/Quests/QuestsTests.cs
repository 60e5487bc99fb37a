/*
 * Tests the quest scene manager with the example game's Find_The_Key and Lost_Letter schemes and
 * their step nodes. Steps are completed by calling PublishOnProcess on a node, which drives quest
 * start, update and finish events. Other tests cover localized objective text, quest variables,
 * saving and loading progress, and a manager created late. CountStep is a minimal QuestNode whose
 * objective text takes one format argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Tests.Save;
using ElleLia.Example;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace ElleLia.Core.Tests.Quests
{
    /// <summary>A game's quest step that counts things: its objective text takes the count.</summary>
    public sealed class CountStep : QuestNode
    {
        public int LocaleChanges;

        /// <summary>
        /// The single argument 3 fills the {0} of the localized entry: "Find {0} keys" becomes
        /// "Find 3 keys".
        /// </summary>
        protected override object[] GetLocalizedArgs() => new object[] {3};

        /// <summary>
        /// The locale test expects exactly one call after one SetLocale.
        /// </summary>
        protected override void OnChangeLocale() => LocaleChanges++;
    }

    public class QuestsTests
    {
        /// <summary>
        /// The cast to the concrete manager gives access to Quests, VariablesController and
        /// SaveReference.
        /// </summary>
        private static QuestSceneManager Quests(Game p_game) => (QuestSceneManager) p_game.Scene.GetElement<IQuestSceneManager>();

        /// <summary>Records the quest manager's events as "start Name", "update Name" and "finish Name".</summary>
        private static List<string> Events(IQuestSceneManager p_quests)
        {
            var events = new List<string>();
            p_quests.OnStartQuest += q => events.Add("start " + q.Scheme.name);
            p_quests.OnUpdateQuest += q => events.Add("update " + q.Scheme.name);
            p_quests.OnFinishQuest += q => events.Add("finish " + q.Scheme.name);
            return events;
        }

        [Fact]
        public void QuestsAreBuiltPerSchemeStartedAndFinished()
        {
            using var game = Game.Start();
            var quests = Quests(game);
            var events = Events(quests);
            var findTheKey = quests.GetQuest(game.FindTheKey);

            // Counted before any start: Find_The_Key already has 2 active nodes, so nodes can be
            // active in a quest that has not started.
            var active = quests.Quests.Select(q => q.ActiveNodes.Count).ToList();
            quests.StartQuest(game.FindTheKey);
            // Starting or finishing twice has no further effect: one start event, one finish event
            // and one active quest.
            quests.StartQuest(game.FindTheKey);
            var started = quests.ActiveQuests.ToList();
            quests.FinishQuest(game.FindTheKey);
            quests.FinishQuest(game.FindTheKey);

            Assert.Equal(new[] {2, 0}, active);
            Assert.Equal(new[] {findTheKey}, started);
            Assert.Equal(new[] {"start Find_The_Key", "finish Find_The_Key"}, events);
            Assert.Empty(quests.ActiveQuests);
            Assert.True(findTheKey.IsFinished);
        }

        [Fact]
        public void StepsCompleteInOrderAndTheFinishStepEndsTheQuest()
        {
            using var game = Game.Start();
            var quests = Quests(game);
            var events = Events(quests);
            var quest = quests.GetQuest(game.FindTheKey);

            // Processing Barn alone neither starts the quest nor completes Gather.
            game.Barn.PublishOnProcess();
            var afterBarn = (quest.IsStarted, game.Gather.IsDone);
            game.Talk.PublishOnProcess();
            game.Well.PublishOnProcess();
            // After Talk and Well, both Watch and Return are active, yet only Return is visible.
            var afterGather = (quest.ActiveNodes.ToList(), quest.VisibleNodes.ToList());
            game.Return.PublishOnProcess();

            Assert.Equal((false, false), afterBarn);
            Assert.Equal(new Node[] {game.Watch, game.Return}, afterGather.Item1);
            Assert.Equal(new Node[] {game.Return}, afterGather.Item2);
            Assert.Equal(new[] {"start Find_The_Key", "update Find_The_Key", "finish Find_The_Key"}, events);
            Assert.True(quest.IsFinished);
        }

        [Fact]
        public void AStepReachedAgainIsListedVisibleOnce()
        {
            // First leads to Second, and Second is also a start node. Once First is processed,
            // Second must appear once in VisibleNodes, not twice.
            CountStep first = null, second = null;
            QuestSchemeSO scheme = null;
            using var game = Game.Start(g =>
            {
                second = Assets.Create<CountStep>("Second");
                first = Assets.Create<CountStep>("First", ("_nodes", new Node[] {second}));
                scheme = Assets.Create<QuestSchemeSO>("Twice", ("_startNodes", new QuestNode[] {first, second}), ("_name", new LocalizedString()));
                g.QuestsDatabase.Elements = g.QuestsDatabase.Elements.Append(scheme).ToArray();
            });
            var quest = Quests(game).GetQuest(scheme);

            first.PublishOnProcess();
            var afterFirst = quest.VisibleNodes.ToList();
            second.PublishOnProcess();

            Assert.Equal(new Node[] {second}, afterFirst);
            Assert.Empty(quest.VisibleNodes);
        }

        [Fact]
        public void ObjectiveTextFollowsTheLocale()
        {
            CountStep step = null;
            using var game = Game.Start(g =>
            {
                step = Assets.Create<CountStep>($"Count_{Guid.NewGuid()}", ("_localization", new LocalizedString("Steps", "keys")));
                var scheme = Assets.Create<QuestSchemeSO>("Keys", ("_startNodes", new QuestNode[] {step}), ("_name", new LocalizedString()));
                g.QuestsDatabase.Elements = g.QuestsDatabase.Elements.Append(scheme).ToArray();
                // Tables are registered for both locales before start. After SetLocale to French
                // the step's text uses the French entry and OnChangeLocale runs once. The example
                // game's Gather also switches to its French text.
                LocalizationSettings.StringDatabase.SetTable(g.English, "Steps", new Dictionary<string, string> {["keys"] = "Find {0} keys"});
                LocalizationSettings.StringDatabase.SetTable(g.French, "Steps", new Dictionary<string, string> {["keys"] = "Trouve {0} clés"});
            });
            var english = step.GetObjectiveText();

            game.Project.GetElement<ILocalizationProjectManager>().SetLocale(game.French);

            Assert.Equal(("Find 3 keys", "Trouve 3 clés"), (english, step.GetObjectiveText()));
            Assert.Equal(1, step.LocaleChanges);
            Assert.Equal("Rassemble les indices", game.Gather.Localization);
        }

        [Fact]
        public void VariablesKeepTheirFirstValue()
        {
            using var game = Game.Start();
            var variables = Quests(game).VariablesController;

            // Add returns false for an existing key and keeps 1. Get of an unknown key gives the
            // default, 0. Remove returns true even when the key is already gone.
            var added = (variables.Add("keys", 1), variables.Add("keys", 2));
            var values = (variables.Get<int>("keys"), variables.Get<int>("coins"), variables.Exists("keys"));
            var removed = (variables.Remove("keys"), variables.Remove("keys"));

            Assert.Equal((true, false), added);
            Assert.Equal((1, 0, true), values);
            Assert.Equal((true, true), removed);
            Assert.False(variables.Exists("keys"));
            variables.Add("name", "smith");
            // Get casts the stored value, so reading a string as int throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => variables.Get<int>("name"));
        }

        [Fact]
        public void ProgressIsSavedAndLoadedBack()
        {
            // Gather's steps include a null between Barn and Well; Gather still counts as done
            // once both are processed, and still after the load.
            using var game = SaveTests.Start(g => Assets.Fill(g.Gather, ("_questNodes", new QuestNode[] {g.Barn, null, g.Well})));
            var quests = Quests(game);
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            game.Barn.PublishOnProcess();
            game.Well.PublishOnProcess();
            game.Watch.PublishOnProcess();
            // Saved after Barn, Well and Watch; Talk and Return are then processed only after the
            // save.
            save.SaveFile(null);
            SaveTests.Finish(game, save);

            game.Talk.PublishOnProcess();
            game.Return.PublishOnProcess();
            var loaded = false;
            // The load restores the saved point: the quest is started but not finished, Talk is
            // not done, and Talk is the only active node.
            save.LoadFile(new SaveController.CallbackArgs {SuccessCallback = () => loaded = true});
            SaveTests.Finish(game, save);
            var quest = quests.GetQuest(game.FindTheKey);
            // Subscribed after the load, so the Lost_Letter run alone shows that the reloaded
            // manager still starts, updates and finishes quests.
            var events = Events(quests);
            quests.StartQuest(game.LostLetter);
            game.Letter.PublishOnProcess();
            game.Deliver.PublishOnProcess();

            Assert.True(loaded);
            Assert.Equal((true, false), (quest.IsStarted, quest.IsFinished));
            Assert.Equal((true, true, false), (game.Gather.IsDone, game.Well.IsDone, game.Talk.IsDone));
            Assert.Equal(new Node[] {game.Talk}, quest.ActiveNodes);
            Assert.Equal(new[] {quest}, quests.ActiveQuests);
            Assert.Equal(new[] {"start Lost_Letter", "update Lost_Letter", "finish Lost_Letter"}, events);
        }

        [Fact]
        public void ALoadDisposesTheOldQuestsWithoutFinishingThem()
        {
            using var game = SaveTests.Start();
            var quests = Quests(game);
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            // Saved before Lost_Letter starts. Loading drops that quest without a finish event,
            // and only Find_The_Key, driven by Barn and Well, reports events and stays active.
            save.SaveFile(null);
            SaveTests.Finish(game, save);
            quests.StartQuest(game.LostLetter);
            var events = Events(quests);

            save.LoadFile(null);
            SaveTests.Finish(game, save);
            game.Barn.PublishOnProcess();
            game.Well.PublishOnProcess();

            Assert.Equal(new[] {"start Find_The_Key", "update Find_The_Key"}, events);
            Assert.Single(quests.ActiveQuests);
        }

        [Fact]
        public void AManagerStartedAfterThePlayerBuildsItsQuestsAtOnce()
        {
            using var game = Game.Start();
            // A second manager on the same scene and save reference builds both quests inside
            // InitializeElement alone, with the player already present.
            var late = new QuestSceneManager(game.Scene, Quests(game).SaveReference);

            late.InitializeElement();

            Assert.Equal(2, late.Quests.Count);
        }
    }
}
