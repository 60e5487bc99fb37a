/*
 * Covers the scene project manager. Loading by build index raises loading and then loaded events,
 * tears down the old scene's object containers and installs the new scene's objects. Scene names
 * are looked up in the build list, and each miss is logged. The debug window draws one button per
 * scene when shown, and the last test reads a player level back through the game project manager.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Management.Logic;
using ElleLia.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ElleLia.Core.Tests.Services
{
    public class ScenesTests
    {
        [Fact]
        public void LoadingASceneDisposesTheOldObjectsAndInstallsTheNewOnes()
        {
            using var game = Game.Start();
            var scenes = game.Project.GetElement<IScenesProjectManager>();
            var events = new List<string>();
            scenes.OnLoadingScene += i => events.Add($"loading {i}");
            scenes.OnLoadedScene += i => events.Add($"loaded {i}");
            // Captured before the load so their containers can be checked after teardown.
            var mainObjects = game.Scene.Objects.ToList();

            scenes.LoadScene(1);
            game.Step();
            var townObjects = game.Scene.Objects.Select(o => o.GameObject.name).ToList();
            // The async load has not finished when it returns, as doneBeforeStep shows; the
            // following step completes it.
            var operation = scenes.LoadSceneAsync(0);
            var doneBeforeStep = operation.isDone;
            game.Step();

            Assert.Equal(new[] {"loading 1", "loaded 1", "loading 0", "loaded 0"}, events);
            // Every container from the first scene ends uninitialized after the switch.
            Assert.All(mainObjects, o => Assert.False(((ObjectContainer) o).IsInitialized));
            Assert.Equal(new[] {"Player", "Merchant"}, townObjects);
            Assert.False(doneBeforeStep);
            Assert.Equal("Main", scenes.GetActiveSceneID());
            Assert.Equal(0, scenes.GetIndexOfActiveScene());
            Assert.Contains(game.Scene.Objects, o => o.GameObject.name == "Player");
        }

        [Fact]
        public void ScenesAreFoundByNameInTheBuildList()
        {
            using var game = Game.Start();
            using var logs = new Logs();
            var scenes = game.Project.GetElement<IScenesProjectManager>();

            Assert.Equal(new[] {"Main", "Town"}, scenes.GetAllBindScenesNames());
            Assert.Equal(1, scenes.GetBuildIndexByID("Town"));
            Assert.True(scenes.SceneIdIsInBuild("Main"));
            Assert.Equal(-1, scenes.GetBuildIndexByID("Castle"));
            Assert.False(scenes.SceneIdIsInBuild("Castle"));
            // Each failed lookup for Castle logs its own error, so the two calls above give two
            // entries.
            Assert.Equal(2, logs.Entries.Count(e => e.Type == LogType.Error && e.Text.Contains("Castle")));
        }

        [Fact]
        public void SceneWindowListsTheScenesAndLoadsThePressedOne()
        {
            using var game = Game.Start();
            var window = GameObject.Find("Debug").GetComponent<SceneManagerGUI>();

            game.Step();
            // With the window hidden nothing is drawn, so the list stays empty until ShowHideGui
            // toggles it on.
            var closed = GUI.DrawnButtons.ToList();
            window.ShowHideGui();
            game.Step();
            var opened = GUI.DrawnButtons.ToList();
            GUI.PressButton("Town");
            // Two steps let the load requested by the pressed button go through before the active
            // scene is read.
            game.Step(2);

            Assert.Empty(closed);
            Assert.Equal(new[] {"Main", "Town"}, opened);
            Assert.Equal("Town", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayerLevelIsBoundInTheProject()
        {
            using var game = Game.Start();
            var manager = (GameProjectManager) game.Project.GetElement<IGameProjectManager>();

            // The field is written on the concrete manager and read back through the interface, so
            // the project hands out that same instance.
            manager._playerLevel = 5;

            Assert.Equal(5, game.Project.GetElement<IGameProjectManager>().PlayerLevel);
        }
    }
}
