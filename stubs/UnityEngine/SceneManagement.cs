// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): a list of build scenes that the
// host registers, each with the code that builds its objects. A loaded scene holds its root objects;
// loading a scene destroys the old scene's objects, runs the new one's builder and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string Path;
        internal int BuildIndex;
        internal readonly List<Transform> Roots = new List<Transform>();
    }

    /// <summary>
    /// Only Single is defined here, while Unity also has Additive, which loads a scene alongside
    /// the ones already open.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData p_data) => _data = p_data;

        internal SceneData Data => _data;

        public string name => System.IO.Path.GetFileNameWithoutExtension(_data?.Path ?? "");
        public int buildIndex => _data?.BuildIndex ?? -1;

        public GameObject[] GetRootGameObjects() =>
            _data?.Roots.Select(t => t.gameObject).ToArray() ?? Array.Empty<GameObject>();
    }

    public class SceneManager
    {
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<(string Path, Action Build)> s_buildScenes = new List<(string, Action)>();
        private static readonly List<(int Index, AsyncOperation Operation)> s_pending = new List<(int, AsyncOperation)>();
        private static SceneData s_active;

        internal static readonly SceneData DontDestroyOnLoadScene = new SceneData {Path = "DontDestroyOnLoad", BuildIndex = -1};

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int loadedSceneCount => s_loaded.Count;
        public static int sceneCountInBuildSettings => s_buildScenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);

        public static Scene GetActiveScene() => new Scene(Active);

        private static SceneData Active
        {
            get
            {
                if (s_active != null) return s_active;
                s_active = new SceneData {Path = "", BuildIndex = -1};
                s_loaded.Add(s_active);
                return s_active;
            }
        }

        /// <summary>As in the engine, the load happens in the next frame step.</summary>
        public static void LoadScene(int sceneBuildIndex) => s_pending.Add((sceneBuildIndex, new AsyncOperation()));

        /// <summary>Unloads every loaded scene, then loads and builds the one at the build index.</summary>
        internal static void LoadNow(int sceneBuildIndex)
        {
            // A build index outside the list throws here, in the frame step after LoadScene or
            // LoadSceneAsync, while Unity logs an error and loads nothing.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_buildScenes.Count)
                throw new ArgumentException($"Scene with build index {sceneBuildIndex} is not in the build settings");

            foreach (var scene in s_loaded.ToArray()) Unload(scene);
            s_loaded.Clear();

            s_active = new SceneData {Path = s_buildScenes[sceneBuildIndex].Path, BuildIndex = sceneBuildIndex};
            s_loaded.Add(s_active);
            s_buildScenes[sceneBuildIndex].Build();
            sceneLoaded?.Invoke(new Scene(s_active), LoadSceneMode.Single);
        }

        /// <summary>The load happens in the next frame step, which then completes the operation.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            s_pending.Add((sceneBuildIndex, operation));
            return operation;
        }

        private static void Unload(SceneData p_scene)
        {
            foreach (var root in p_scene.Roots.ToArray()) Object.Destroy(root.gameObject);
        }

        #region Engine internals

        internal static void SetBuildScenes(IEnumerable<(string Path, Action Build)> p_scenes)
        {
            s_buildScenes.Clear();
            s_buildScenes.AddRange(p_scenes);
        }

        internal static string BuildScenePath(int p_index) =>
            p_index >= 0 && p_index < s_buildScenes.Count ? s_buildScenes[p_index].Path : "";

        internal static void FinishPendingLoads()
        {
            foreach (var (index, operation) in s_pending.ToArray())
            {
                if (!operation.allowSceneActivation) continue;
                s_pending.Remove((index, operation));
                LoadNow(index);
                operation.Complete();
            }
        }

        internal static void UnloadAll()
        {
            s_pending.Clear();
            sceneLoaded = null;
            foreach (var scene in s_loaded.ToArray()) Unload(scene);
            s_loaded.Clear();
            s_active = null;
            Unload(DontDestroyOnLoadScene);
        }

        internal static void AddRoot(GameObject p_gameObject) => AddRoot(p_gameObject, new Scene(Active));

        internal static void AddRoot(GameObject p_gameObject, Scene p_scene)
        {
            p_gameObject.RootOf = p_scene.Data;
            p_scene.Data?.Roots.Add(p_gameObject.transform);
        }

        internal static void RemoveRoot(GameObject p_gameObject)
        {
            p_gameObject.RootOf?.Roots.Remove(p_gameObject.transform);
            p_gameObject.RootOf = null;
        }

        internal static void MoveRoot(GameObject p_gameObject, SceneData p_scene)
        {
            RemoveRoot(p_gameObject);
            AddRoot(p_gameObject, new Scene(p_scene));
        }

        internal static List<Transform> RootTransforms(GameObject p_gameObject) =>
            p_gameObject.RootOf?.Roots ?? new List<Transform>();

        #endregion
    }

    public class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => SceneManager.BuildScenePath(buildIndex);
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress is fixed at 0.9 until the load is done, while in Unity it climbs toward 0.9 as
        /// the scene loads.
        /// </summary>
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
