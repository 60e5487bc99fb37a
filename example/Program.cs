/*
 * Runs one sample session through the shared Game handle: it plays a greeting gesture, prints the
 * scene, player, database, animation, sound, UI, input and time state, saves, moves the player,
 * loads, and then switches to scene 1. Each report reads elements from game.Project or game.Scene.
 * The using declaration disposes the handle when Main returns. Save and load work in the
 * background, so each one is followed by calling Step until the controller is no longer busy.
 */
using System;
using System.Linq;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.Example
{
    /// <summary>
    /// The start: runs the program for a few seconds of frames, reports what runs, then unloads.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // This is set before Game.Start, so any code that reads the path during start-up
            // already gets the temp folder.
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ElleLia.Example");

            using var game = Game.Start();
            var animator = game.Project.Player.GetElement<IAnimatorObjectManager>();
            // The handler is subscribed before Play so that the end of the greeting clip is
            // printed during the 120 steps that follow.
            animator.OnAnimationEnded += p_clip => Console.WriteLine($"Gesture played: {p_clip}");
            animator.Play(game.AnimationAudio.Greet);
            game.Step(120);

            Console.WriteLine($"Scene objects: {string.Join(", ", game.Scene.Objects.Select(o => $"{o.GameObject.name} {o.Guid}"))}");
            Console.WriteLine($"Player: {game.Project.Player?.GameObject.name} ({game.Project.Player?.Gender})");
            Console.WriteLine($"Databases: {game.Project.Databases.GetElements<IDatabase>().Length}");
            Console.WriteLine($"Locomotion idle clip: {animator.AnimatorController[AnimationAudio.StandIdle].name}; " +
                              $"Wwise posts: {string.Join(", ", AkSoundEngine.Posts.Select(p => $"{p.Name} on {p.GameObject.name}"))}");
            var ui = game.Scene.GetElement<IUiSceneManager>();
            Console.WriteLine($"UI on {ui.ScreenSize}: {string.Join(", ", ui.GetActivePanels().Select(p => p.PanelName))} shown; " +
                              $"input layouts {game.Scene.GetElement<IInputSceneManager>().GetEnabledLayout()}");
            Console.WriteLine($"Frames: {Time.frameCount}, time {Time.time:F2} s, custom ticks {game.Project.GetElement<ITimeProjectManager>().CurrentTick}");

            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            save.SaveFile(new SaveController.CallbackArgs {SuccessCallback = () => Console.WriteLine("Saved the game")});
            while (save.IsWorkingInBackground()) game.Step();
            // The player is moved between the save and the load, so the position that the load
            // callback prints can be compared with (5, 0, 5).
            game.Player.transform.position = new Vector3(5f, 0f, 5f);
            save.LoadFile(new SaveController.CallbackArgs {SuccessCallback = () => Console.WriteLine($"Loaded the game: player at {game.Player.transform.position}")});
            while (save.IsWorkingInBackground()) game.Step();

            // Ten steps run after LoadScene before the active scene ID and the object names are
            // read.
            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            game.Step(10);
            Console.WriteLine($"Loaded {game.Project.GetElement<IScenesProjectManager>().GetActiveSceneID()}: " +
                              string.Join(", ", game.Scene.Objects.Select(o => o.GameObject.name)));
        }
    }
}
