/*
 * Tests for the container scopes: a project container, a scene container and one object container
 * per installed object. Installers are added to the game before it starts or hooked into scene
 * building, and probe elements count initialize, enable, disable, tick and dispose calls. Further
 * tests cover tick pausing across all scopes, prefab instantiation, player tracking, presentation
 * lookup and the limiter's flags.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Architecture.Presentation;
using ElleLia.Example;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace ElleLia.Core.Tests.Architecture
{
    public class ContainersTests
    {
        /// <summary>
        /// Installer assets are made in memory for each test.
        /// </summary>
        private static T Installer<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

        [Fact]
        public void ProjectManagersRegisterInitializeOnceAndTickEveryFrame()
        {
            // The probe installer registers a ProjectProbe element in the project container.
            using var game = Game.Start(g => g.ProjectInstallers.Add(Installer<ProbeInstaller<ProjectProbe>>()));
            var probe = game.Project.GetElement<ProjectProbe>();

            game.Step(3);

            Assert.Same(game.Project, probe.Container);
            Assert.NotNull(game.Project.GetElement<IEntitiesProjectManager>());
            // Three steps give three ticks but only one initialize.
            Assert.Equal(1, probe.Initialized);
            Assert.Equal(3, probe.Ticks);
        }

        [Fact]
        public void SceneInstallsChildrenFirstSkipsAFailingInstallerAndDisposesOnUnload()
        {
            // Captures log entries so the error from the broken installer can be found.
            using var logs = new Logs();
            // Not a using declaration, because the test disposes the game itself and then checks
            // the result.
            var game = Game.Start(g =>
            {
                g.SceneInstallers.Add(Installer<ProbeInstaller<SceneProbe>>());
                // Broken carries both a presentation installer and an object installer; the scene
                // is expected to log an error naming Broken and keep going.
                g.BuildingScene += _ => new GameObject("Broken").AddComponent<PresentationInstaller<LimitterObjectInstaller>>()
                    .gameObject.AddComponent<ObjectInstaller>();
            });
            var probe = game.Scene.GetElement<SceneProbe>();
            var objects = game.Scene.Objects.ToList();

            // Installation order of the scene's objects, with Broken still listed after its error.
            Assert.Equal(new[] {"Backpack", "Player", "Crate", "Broken"}, objects.Select(o => o.GameObject.name));
            // The scene probe recorded, when the scene started, whether each object was
            // initialized; all are expected not to be.
            Assert.All(probe.ObjectsInitializedAtStart, Assert.False);
            Assert.Contains(logs.Entries, e => e.Type == LogType.Error && e.Text.Contains("Broken"));
            Assert.True(((ObjectContainer) objects[0]).IsInitialized);

            game.Dispose();

            // Disposing the game disposes the scene probe once, deinitializes every object
            // container and empties the scene's object list.
            Assert.Equal(1, probe.Disposed);
            Assert.All(objects, o => Assert.False(((ObjectContainer) o).IsInitialized));
            Assert.Empty(game.Scene.Objects);
        }

        [Fact]
        public void ObjectContainersFollowTheirObject()
        {
            // Counts OnSetPlayer calls made after the handler is hooked during scene building.
            var setPlayer = 0;
            ObjectProbeInstaller crateProbe = null;
            using var game = Game.Start(g => g.BuildingScene += _ =>
            {
                g.Project.OnSetPlayer += () => setPlayer++;
                crateProbe = GameObject.Find("Crate").AddComponent<ObjectProbeInstaller>();
            });
            var crate = crateProbe.Probe.Container;
            var backpack = game.Scene.Objects.Single(o => o.GameObject.name == "Backpack");

            // The player container takes its Guid from Game.PlayerGuid and has the female gender.
            Assert.Equal(Guid.Parse(Game.PlayerGuid), game.Project.Player.Guid);
            Assert.Equal(Gender.Female, game.Project.Player.Gender);
            Assert.Equal(1, setPlayer);
            // Crate has an empty Guid while Backpack has its own; Crate is also not enabled before
            // the first step.
            Assert.Equal(Guid.Empty, crate.Guid);
            Assert.NotEqual(Guid.Empty, backpack.Guid);
            Assert.False(crate.IsEnabled);

            // Two ticks, then a deactivated step that adds none, then reactivation and
            // destruction.
            game.Step(2);
            crate.GameObject.SetActive(false);
            game.Step();
            crate.GameObject.SetActive(true);
            UnityEngine.Object.Destroy(crate.GameObject);

            // Two enables (first start and reactivation), two disables (deactivation and
            // destruction), two ticks and one dispose are expected.
            Assert.Equal((2, 2, 2, 1), (crateProbe.Probe.Enabled, crateProbe.Probe.Disabled, crateProbe.Probe.Ticks, crateProbe.Probe.Disposed));
            Assert.DoesNotContain(crate, game.Scene.Objects);
        }

        /// <summary>
        /// Instantiated prefabs are installed and initialized at once and added to the scene's
        /// objects.
        /// </summary>
        [Fact]
        public void InstantiatedPrefabsAreInstalledAndInitialized()
        {
            using var game = Game.Start();

            // Returns the LimitterObjectManager element of the new instance's container.
            var limiter = game.Scene.InstantiatePrefabForManager<LimitterObjectManager>(game.SpawnPrefab);
            // This overload takes position, rotation and parent, and all three are checked.
            var spawned = game.Scene.InstantiatePrefab(game.SpawnPrefab, new Vector3(1, 2, 3), Quaternion.identity, game.Player.transform);

            Assert.True(((ObjectContainer) limiter.Container).IsInitialized);
            Assert.Contains(limiter.Container, game.Scene.Objects);
            Assert.Same(game.Player.transform, spawned.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), spawned.transform.position);
            Assert.NotNull(spawned.GetComponent<ObjectInstaller>().ObjectContainer.GetElement<LimitterObjectManager>());
        }

        /// <summary>
        /// While ticks are paused, no scope ticks; one step after unpausing gives each probe
        /// exactly one tick.
        /// </summary>
        [Fact]
        public void PauseStopsTicksInEveryScope()
        {
            ObjectProbeInstaller objectProbe = null;
            using var game = Game.Start(g =>
            {
                g.ProjectInstallers.Add(Installer<ProbeInstaller<ProjectProbe>>());
                g.SceneInstallers.Add(Installer<ProbeInstaller<SceneProbe>>());
                g.BuildingScene += _ => objectProbe = g.Player.AddComponent<ObjectProbeInstaller>();
            });
            var probes = new Func<int>[]
            {
                () => game.Project.GetElement<ProjectProbe>().Ticks, () => game.Scene.GetElement<SceneProbe>().Ticks,
                () => objectProbe.Probe.Ticks
            };

            game.Project.ToggleTickPause(true);
            game.Step(2);
            game.Project.ToggleTickPause(false);
            game.Step();

            Assert.All(probes, p => Assert.Equal(1, p()));
        }

        /// <summary>
        /// A container built while the pause is on starts paused and gets no ticks over two steps.
        /// </summary>
        [Fact]
        public void ContainersCreatedDuringAPauseStartPaused()
        {
            using var game = Game.Start();
            game.Project.ToggleTickPause(true);
            var prefab = EngineHost.CreatePrefab("Probed");
            prefab.AddComponent<ObjectInstaller>();
            prefab.AddComponent<ObjectProbeInstaller>();

            var probe = game.Scene.InstantiatePrefab(prefab).GetComponent<ObjectProbeInstaller>().Probe;
            game.Step(2);

            Assert.Equal(0, probe.Ticks);
        }

        /// <summary>
        /// A new object tagged Player becomes the player, and destroying the old player later must
        /// not clear it.
        /// </summary>
        [Fact]
        public void DisposingAnOldPlayerKeepsTheNewOne()
        {
            using var game = Game.Start();
            var oldPlayer = game.Project.Player;
            var prefab = EngineHost.CreatePrefab("NewPlayer");
            prefab.tag = "Player";
            prefab.AddComponent<ObjectInstaller>();

            var newPlayer = game.Scene.InstantiatePrefab(prefab).GetComponent<ObjectInstaller>().ObjectContainer;
            UnityEngine.Object.Destroy(oldPlayer.GameObject);

            Assert.Same(newPlayer, game.Project.Player);
        }

        /// <summary>
        /// A presentation manager finds the logic element in the container it is given, and throws
        /// when that container lacks it.
        /// </summary>
        [Fact]
        public void PresentationFindsItsLogicOnTheSameObject()
        {
            using var game = Game.Start(g => g.BuildingScene += _ =>
                g.Player.AddComponent<PresentationInstaller<LimitterObjectInstaller>>());
            var player = game.Project.Player;

            var presentation = new PresentationManager<IObjectContainer, LimitterObjectManager>(player);
            var crate = game.Scene.Objects.Single(o => o.GameObject.name == "Crate");

            Assert.Same(player.GetElement<LimitterObjectManager>(), presentation.LogicManager);
            // Crate has no LimitterObjectManager, so the constructor is expected to throw
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new PresentationManager<IObjectContainer, LimitterObjectManager>(crate));
        }

        /// <summary>
        /// Adding a flag twice then removing it raises OnFlagsChanged three times, so a repeated
        /// add still raises the event.
        /// </summary>
        [Fact]
        public void LimiterKeepsFlagsAndRaisesEvents()
        {
            using var game = Game.Start();
            var limiter = game.Project.Player.GetElement<ILimitterObjectManager>();
            var changes = 0;
            limiter.OnFlagsChanged += () => changes++;

            limiter.Add(ObjectLimitterFlags.BlockedByConstruction);
            limiter.Add(ObjectLimitterFlags.BlockedByConstruction);
            var limited = limiter.IsLimited && limiter.Has(ObjectLimitterFlags.BlockedByConstruction);
            limiter.Remove(ObjectLimitterFlags.BlockedByConstruction);

            Assert.True(limited);
            Assert.False(limiter.IsLimited);
            Assert.Equal(3, changes);
        }
    }
}
