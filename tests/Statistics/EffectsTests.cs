/*
 * Tests the effects scene manager, which attaches effects to an object by definition and keeps one
 * effect per definition. It applies each effect's parameters to the object's statistics and
 * removes an effect once its conditions end it. Conditions advance on custom ticks, so the tests
 * step the game in 0.05-second steps. Later tests cover saving and loading effects with their
 * condition progress, a stale manager after a scene reload, and the gender and object-container
 * conditions. Ticks, HealthAtLeast and Boost build conditions and parameters by filling private
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Extensions;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.Core.Tests.Save;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Example;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace ElleLia.Core.Tests.Statistics
{
    public class EffectsTests
    {
        /// <summary>
        /// A key condition ends its effect alone once met, while a plain one also waits for the
        /// effect's other conditions.
        /// </summary>
        private static TimeCondition Ticks(uint p_ticks, bool p_key = false) =>
            Assets.Fill(new TimeCondition(), ("_ticks", p_ticks), ("_keyCondition", p_key));

        private static ExStatCondition HealthAtLeast(int p_threshold)
        {
            // The condition's nested type enum is not public, so its member is made from a raw
            // value through reflection.
            var type = Enum.ToObject(typeof(ExStatCondition).GetNestedType("Type", BindingFlags.NonPublic), 2);
            var threshold = ScriptableObject.CreateInstance<IntSO>();
            threshold.Int = p_threshold;
            // Points the condition at the player's Health statistic. The tests show it met at 65
            // or 70 against a threshold of 60, and not at 20 or 50.
            return Assets.Fill(new ExStatCondition(), ("_type", type), ("_threshold", threshold),
                ("_statisticReference", new InspectorExhaustibleStatisticReference(new ReferenceID(new UlongID(Game.Health.Value, 0)))));
        }

        /// <summary>
        /// The false flag makes the modifier a flat amount, so Boost(10) adds 10 to strength.
        /// </summary>
        private static StatisticEffect.Parameters Boost(float p_value) =>
            new StatisticEffect.Parameters {Modifier = new StatisticModifier(p_value, false)};

        [Fact]
        public void EffectsStartAndEndOnTheirObject()
        {
            using var game = Game.Start();
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            var player = game.Project.Player;
            var strength = StatisticsTests.Statistics(game).GetStatistic(Game.Strength);
            var events = new List<string>();
            effects.OnEffectAdded += e => events.Add($"added {e.Data.Conditions.Length}");
            effects.OnEffectRemoved += e => events.Add($"removed {e.Data.Conditions.Length}");
            effects.OnEffectOverriden += e => events.Add($"overriden {e.Data.Conditions.Length}");

            effects.AddEffect(player, new ICondition[] {new PermanentCondition()}, game.StrengthBoost, Boost(10f));
            effects.AddEffect(player, new ICondition[] {new PermanentCondition(), new PermanentCondition()}, game.StrengthBoost, Boost(10f));
            // Strength is 20, base 10 plus one boost. The second add replaced the first instead of
            // stacking.
            var boosted = (strength.GetValue(), effects.HasEffect(player, game.StrengthBoost), effects.GetEffects(player).Length);
            var found = effects.GetEffect(player, game.StrengthBoost);
            effects.RemoveEffect(player, game.StrengthBoost);

            Assert.Equal((20f, true, 1), boosted);
            Assert.Equal(2, found.Conditions.Length);
            Assert.Equal(10f, strength.GetValue());
            // Replacing raises removed for the old effect, then overriden and added for the new
            // one, each tagged by its condition count.
            Assert.Equal(new[] {"added 1", "removed 1", "overriden 2", "added 2", "removed 2"}, events);
            Assert.Null(effects.GetEffect(player, game.StrengthBoost));
        }

        [Fact]
        public void EffectsEndWhenAllConditionsOrAKeyConditionAreMet()
        {
            using var game = Game.Start();
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            var player = game.Project.Player;
            var time = Ticks(3);

            // Ticks(3) is met in time, but the permanent condition never is, so the boost stays.
            effects.AddEffect(player, new ICondition[] {time, new PermanentCondition()}, game.StrengthBoost, Boost(10f));
            // A key condition of two ticks ends SecondWind by itself despite the permanent
            // condition next to it.
            effects.AddEffect(player, new ICondition[] {Ticks(2, true), new PermanentCondition()}, game.SecondWind, new ResetRegenerationCooldownEffect.Parameters());
            game.Step(4, 0.05f);
            // After 0.2 s one of three ticks has passed, about 0.33.
            var progress = time.Progress;
            game.Step(10, 0.05f);

            Assert.InRange(progress, 0.3f, 0.4f);
            Assert.True(time.IsMet);
            Assert.True(effects.HasEffect(player, game.StrengthBoost));
            Assert.False(effects.HasEffect(player, game.SecondWind));
        }

        [Fact]
        public void ConditionsCountTicksWaitForTheStatisticAndCanBeReused()
        {
            using var game = Game.Start();
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            var player = game.Project.Player;
            var health = StatisticsTests.Statistics(game).GetExhaustibleStatistic(Game.Health);
            var time = Ticks(2);
            var conditions = new ICondition[] {HealthAtLeast(60)};
            var progress = new List<float>();
            // Records progress on every process of the tick condition.
            time.OnProcess += () => progress.Add(time.Progress);

            effects.AddEffect(player, new ICondition[] {time}, game.StrengthBoost, Boost(10f));
            effects.AddEffect(player, conditions, game.Heal, new ExStatisticEffect.Parameters {ValueToAdd = -20f});
            game.Step(10, 0.05f);
            // Health starts at 50, below the threshold of 60, so Heal stays.
            var lowHealth = effects.HasEffect(player, game.Heal);
            health.SetValue(70f);
            game.Step(3, 0.05f);
            var healed = effects.HasEffect(player, game.Heal);
            health.SetValue(20f);
            // The same conditions array, already met once, is reused for a new Heal at health 20.
            // It waits again until health reaches 65.
            effects.AddEffect(player, conditions, game.Heal, new ExStatisticEffect.Parameters {ValueToAdd = 0f});
            game.Step(3, 0.05f);
            var lowAgain = effects.HasEffect(player, game.Heal);
            health.SetValue(65f);
            game.Step(3, 0.05f);

            // The second process reports 0 instead of 1, and none follow once the boost has ended.
            Assert.Equal(new[] {0.5f, 0f}, progress);
            Assert.False(effects.HasEffect(player, game.StrengthBoost));
            Assert.True(lowHealth && lowAgain);
            Assert.False(healed);
            Assert.False(effects.HasEffect(player, game.Heal));
        }

        [Fact]
        public void StatisticEffectsChangeTheirStatistics()
        {
            using var game = Game.Start();
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            var player = game.Project.Player;
            var health = StatisticsTests.Statistics(game).GetExhaustibleStatistic(Game.Health);
            var boost = Boost(10f);
            // Copying before Modify keeps the original at 10 while the copy doubles to 20.
            var copy = (StatisticEffect.Parameters) boost.Copy();
            copy.Modify(2f);

            effects.AddEffect(player, new ICondition[] {Ticks(1)}, game.Heal, new ExStatisticEffect.Parameters {ValueToAdd = 5f});
            effects.AddEffect(player, new ICondition[] {Ticks(1)}, game.StrengthBoost, copy);
            // A flat heal of 5 moves health from 50 to 55 at once.
            var flat = health.GetValue();
            // This uses the same Heal definition, so the percentage heal replaces the flat one.
            effects.AddEffect(player, new ICondition[] {Ticks(1)}, game.Heal, new ExStatisticEffect.Parameters {ValueToAdd = 0.25f, IsPercentage = true});
            // 30 is base 10 plus the doubled boost of 20.
            var strengthWhileActive = StatisticsTests.Statistics(game).GetStatistic(Game.Strength).GetValue();
            game.Step(5, 0.05f);
            health.RemoveValue(30f);
            effects.AddEffect(player, new ICondition[] {new PermanentCondition()}, game.SecondWind, new ResetRegenerationCooldownEffect.Parameters());
            game.Step();

            Assert.Equal((10f, 55f, 30f), (boost.Modifier.Value, flat, strengthWhileActive));
            // Each effect has one tick to wait, so all end within the five steps and strength
            // returns to 10.
            Assert.Equal(10f, StatisticsTests.Statistics(game).GetStatistic(Game.Strength).GetValue());
            Assert.Equal(55f, health.GetValue());
        }

        [Fact]
        public void HealsAreRatedByTheSignOfTheirValue()
        {
            using var game = Game.Start();
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            // Each call adds a new Heal that replaces the previous one, then reads how the new one
            // is rated.
            AffectionType Rate(float p_value, bool p_percentage)
            {
                effects.AddEffect(game.Project.Player, new ICondition[] {new PermanentCondition()}, game.Heal,
                    new ExStatisticEffect.Parameters {ValueToAdd = p_value, IsPercentage = p_percentage});
                return effects.GetEffect(game.Project.Player, game.Heal).AffectionType;
            }

            // The rating follows the sign of the value alone, whether it is a percentage or flat.
            Assert.Equal(new[] {AffectionType.Positive, AffectionType.Positive, AffectionType.Positive, AffectionType.Negative},
                new[] {Rate(0.25f, true), Rate(0.5f, false), Rate(1f, true), Rate(-0.5f, true)});
        }

        [Fact]
        public void StatisticsAndEffectsAreSavedAndLoadedBack()
        {
            using var game = SaveTests.Start();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            var player = game.Project.Player;
            var health = StatisticsTests.Statistics(game).GetExhaustibleStatistic(Game.Health);
            // The three conditions mix tick counts with a health check, so both kinds must survive
            // a save and load.
            effects.AddEffect(player, new ICondition[] {Ticks(4), HealthAtLeast(30), Ticks(1)}, game.StrengthBoost, Boost(5f));
            effects.AddEffect(player, new ICondition[] {new PermanentCondition()}, game.SecondWind, new ResetRegenerationCooldownEffect.Parameters());
            // 50 − 10, then the heal of 20, leaves health at 60 before saving.
            health.RemoveValue(10f);
            effects.AddEffect(player, new ICondition[] {new PermanentCondition()}, game.Heal, new ExStatisticEffect.Parameters {ValueToAdd = 20f});
            game.Step(2, 0.05f);
            // Pause stops custom ticks, so condition progress does not move after this point.
            game.Project.GetElement<ITimeProjectManager>().SetTimeMode(TimeMode.Pause);
            save.SaveFile(null);
            SaveTests.Finish(game, save);

            // Changed after saving so the load must bring back 60.
            health.SetValue(90f);
            save.LoadFile(null);
            SaveTests.Finish(game, save);
            health.Regenerate();
            var conditions = effects.GetEffect(player, game.StrengthBoost).Conditions;
            // Strength reads 15, base 10 plus the restored Boost(5).
            var loaded = (health.GetValue(), StatisticsTests.Statistics(game).GetStatistic(Game.Strength).GetValue(),
                ((TimeCondition) conditions[0]).Progress, conditions[1].IsMet, conditions[2].IsMet);
            health.SetValue(10f);

            Assert.Equal((60f, 15f, 0.75f, true, true), loaded);
            // The loaded health condition still follows the statistic: at 10 it is no longer met.
            Assert.False(conditions[1].IsMet);
            Assert.Equal(3, effects.GetEffects(player).Length);
        }

        [Fact]
        public void ASavedEffectWhoseDefinitionIsGoneIsSkipped()
        {
            using var game = SaveTests.Start();
            using var logs = new Logs();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var effects = game.Scene.GetElement<IEffectsSceneManager>();
            effects.AddEffect(game.Project.Player, new ICondition[] {new PermanentCondition()}, game.SecondWind, new ResetRegenerationCooldownEffect.Parameters());
            save.SaveFile(null);
            SaveTests.Finish(game, save);

            // Replaces the database contents before loading. The load logs the message below,
            // still reports success and restores SecondWind.
            game.EffectsDatabase.Elements = new EffectDefinitionSO[] {game.StrengthBoost, game.SecondWind};
            var loaded = false;
            save.LoadFile(new SaveController.CallbackArgs {SuccessCallback = () => loaded = true});
            SaveTests.Finish(game, save);

            Assert.Contains(logs.Entries, e => e.Text == "Loaded somehow wrong definition ;-;");
            Assert.True(loaded && effects.HasEffect(game.Project.Player, game.SecondWind));
        }

        [Fact]
        public void AReloadedSceneTicksOnlyItsOwnEffects()
        {
            using var game = Game.Start();
            var oldEffects = game.Scene.GetElement<IEffectsSceneManager>();

            // Reloads scene 0, leaving oldEffects behind with the unloaded scene.
            EngineHost.LoadScene(0);
            var staleController = oldEffects.GetEffectsController(game.StrengthBoost);
            var removed = 0;
            oldEffects.AddEffectsController(new StatisticEffectsController(game.StrengthBoost));
            oldEffects.OnEffectRemoved += _ => removed++;
            // The old manager is not ticked, so even a one-tick effect with a controller is never
            // removed over six steps.
            oldEffects.AddEffect(game.Project.Player, new ICondition[] {Ticks(1)}, game.StrengthBoost, Boost(1f));
            game.Step(6, 0.05f);

            Assert.Null(staleController);
            Assert.Equal(0, removed);
        }

        [Fact]
        public void CheckGenderPassesForTheTargetsGender()
        {
            // Gives the player a Character while the scene is built, since the gender condition
            // checks a Character.
            using var game = Game.Start(g => g.BuildingScene += _ => g.Player.AddComponent<Character>());
            var condition = new CheckGenderCondition();
            bool Check(Gender p_gender, Character p_target)
            {
                Assets.Fill(condition, ("_gender", p_gender), ("_object", new PropertyGetGameObject(new GetGameObjectCharactersInstance(p_target))));
                // The gender is read from the _object target, not from the Args object: a null
                // target fails here.
                return condition.Check(new Args(game.Player));
            }

            Assert.True(Check(Gender.Female, game.Player.GetComponent<Character>()));
            Assert.False(Check(Gender.Male, game.Player.GetComponent<Character>()));
            Assert.False(Check(Gender.Female, null));
            // A Character created outside the built scene fails even when asked for Unknown.
            Assert.False(Check(Gender.Unknown, new GameObject("Statue").AddComponent<Character>()));
        }

        [Fact]
        public void CheckGenderAnswersTheLoadedGender()
        {
            using var game = SaveTests.Start(g => g.BuildingScene += _ => g.Player.AddComponent<Character>());
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            save.SaveFile(null);
            SaveTests.Finish(game, save);

            // Later builds give the player Male through its installer. Female passing after the
            // load shows the saved gender wins over the installer.
            game.BuildingScene += g => Assets.Fill(g.Player.GetComponent<ObjectInstaller>(), ("_gender", Gender.Male));
            EngineHost.LoadScene(0);
            save.LoadFile(null);
            SaveTests.Finish(game, save);
            var condition = Assets.Fill(new CheckGenderCondition(), ("_gender", Gender.Female),
                ("_object", new PropertyGetGameObject(new GetGameObjectCharactersInstance(game.Player.GetComponent<Character>()))));

            Assert.True(condition.Check(new Args(game.Player)));
        }

        [Fact]
        public void ContainerConditionsFindAndCacheTheTargetsElement()
        {
            using var game = Game.Start();
            var condition = new ObjectContainerCondition<LimitterObjectManager>();
            var onTarget = new ObjectContainerCondition<LimitterObjectManager>();
            // Each call adds a new Character to the target and points the condition at it.
            bool CheckOn(GameObject p_target) => Assets.Fill(onTarget, ("_character",
                new PropertyGetGameObject(new GetGameObjectCharactersInstance(p_target.AddComponent<Character>())))).Check(new Args(game.Player));

            // With no _character set, the condition checks the Args object itself.
            var player = condition.Check(new Args(game.Player));
            var targets = CheckOn(game.Player) && !CheckOn(GameObject.Find("Crate"));
            UnityEngine.Object.Destroy(game.Player.GetComponent<ObjectInstaller>());
            // Still true after the player's installer is destroyed, since the element found on the
            // first check was cached.
            var cached = condition.Check(new Args(game.Player));

            Assert.True(player && cached && targets);
            // Crate and a fresh Rock both fail the check.
            Assert.False(condition.Check(new Args(GameObject.Find("Crate"))));
            Assert.False(condition.Check(new Args(new GameObject("Rock"))));
        }
    }
}
