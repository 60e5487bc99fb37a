// Host-only: not part of the Unity engine. The start (example/) and the tests call it to do what the
// engine does around the scripts: register the build scenes, make prefab assets, step frames and quit.
// Nothing in src calls it.
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Runs after Update and the coroutines, before LateUpdate: tweens and playable graphs.</summary>
        internal static event Action Updating;

        /// <summary>The build scenes, by build index: a path and the code that builds the scene's objects.</summary>
        public static void SetBuildScenes(params (string Path, Action Build)[] p_scenes) => SceneManager.SetBuildScenes(p_scenes);

        /// <summary>Loads a build scene at once, as the player does with the first scene before the first frame.</summary>
        public static void LoadScene(int p_buildIndex) => SceneManager.LoadNow(p_buildIndex);

        /// <summary>A prefab asset: in no scene, and gets no messages until it is instantiated.</summary>
        public static GameObject CreatePrefab(string p_name)
        {
            var prefab = new GameObject(p_name);
            SceneManager.RemoveRoot(prefab);
            prefab.IsAsset = true;
            return prefab;
        }

        /// <summary>One frame: time, pending scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI.</summary>
        public static void Step(float p_seconds = 1f / 60f)
        {
            Time.Advance(p_seconds);
            SceneManager.FinishPendingLoads();

            Each(b => !b.Started, b =>
            {
                b.Started = true;
                Lifecycle.Send(b, "Start");
            });
            Each(_ => true, b => Lifecycle.Send(b, "FixedUpdate"));
            Each(_ => true, b => Lifecycle.Send(b, "Update"));
            foreach (var coroutine in MonoBehaviour.Running.ToArray()) coroutine.Step();
            Updating?.Invoke();
            Each(_ => true, b => Lifecycle.Send(b, "LateUpdate"));
            Each(_ => true, b => Lifecycle.Send(b, "OnGUI"));
        }

        public static void Step(int p_frames, float p_seconds)
        {
            for (var i = 0; i < p_frames; i++) Step(p_seconds);
        }

        /// <summary>OnApplicationQuit on every behaviour, then every object is destroyed and the engine, tweens, screen and mouse are as new.</summary>
        public static void Quit()
        {
            Each(_ => true, b => Lifecycle.Send(b, "OnApplicationQuit"));
            SceneManager.UnloadAll();
            Time.Reset();
            // The next run starts as a new player does: no tweens, the start screen size and mouse position.
            DG.Tweening.Core.TweenRunner.Clear();
            Screen.SetCurrentResolution(1920, 1080);
            InputSystem.Mouse.current.HostSetPosition(Vector2.zero);
        }

        private static void Each(Func<Behaviour, bool> p_when, Action<Behaviour> p_do)
        {
            foreach (var behaviour in Lifecycle.Live.ToArray())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.IsDestroyed && p_when(behaviour)) p_do(behaviour);
            }
        }
    }
}
