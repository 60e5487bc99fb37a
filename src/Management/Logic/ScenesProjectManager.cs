/*
 * Wraps Unity's SceneManager to load scenes by build index. OnLoadingScene is raised before a load
 * starts and OnLoadedScene once it has finished, on both the synchronous and the asynchronous
 * path. The lookups derive each scene's name from its build-settings path: they take the last path
 * segment up to its first dot and scan the build indices in order.
 */
namespace ElleLia.Core.Management.Logic
{
    using System.Collections.Generic;
    using System;
    using Architecture.Data;
    using Architecture.Logic;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine;

    public class ScenesProjectManager : LogicManager<IProjectContainer>, IScenesProjectManager
    {
        public ScenesProjectManager(IProjectContainer p_projectContainer) : base(p_projectContainer)
        {
        }

        public event Action<int> OnLoadingScene;
        public event Action<int> OnLoadedScene;

        public void LoadScene(int p_sceneIndex)
        {
            this.OnLoadingScene?.Invoke(p_sceneIndex);
            // LoadScene finishes on the next frame, so OnLoadedScene waits for the scene's loaded
            // event.
            UnityAction<Scene, LoadSceneMode> onLoaded = null;
            onLoaded = (p_scene, p_mode) =>
            {
                SceneManager.sceneLoaded -= onLoaded;
                this.OnLoadedScene?.Invoke(p_sceneIndex);
            };
            SceneManager.sceneLoaded += onLoaded;
            SceneManager.LoadScene(p_sceneIndex);
        }

        public AsyncOperation LoadSceneAsync(int p_sceneIndex)
        {
            this.OnLoadingScene?.Invoke(p_sceneIndex);
            AsyncOperation operation = SceneManager.LoadSceneAsync(p_sceneIndex);
            operation.allowSceneActivation = true;
            // completed fires once the operation finishes, which gives the same OnLoadedScene
            // signal as LoadScene.
            operation.completed += _ => this.OnLoadedScene?.Invoke(p_sceneIndex);
            return operation;
        }

        public int GetIndexOfActiveScene()
        {
            return SceneManager.GetActiveScene().buildIndex;
        }

        public int GetBuildIndexByID(string p_id)
        {
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                // For example, "Assets/Scenes/Main.unity" splits to the segment "Main.unity" and
                // then to "Main"; a name that has its own dot, such as "Level.2.unity", yields
                // only "Level".
                string[] path = SceneUtility.GetScenePathByBuildIndex(i).Split('/');
                string sceneName = path[^1].Split('.')[0];

                // If two scenes share a name, the lower build index wins.
                if (sceneName == p_id)
                    return i;
            }
            
            Debug.LogError("Scene with " + p_id + " index not found");
            // -1 marks a name that is not in the build, after an error has been logged.
            return -1;
        }

        public bool SceneIdIsInBuild(string p_sceneID)
        {
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                string[] path = SceneUtility.GetScenePathByBuildIndex(i).Split('/');
                string sceneName = path[^1].Split('.')[0];

                if (sceneName == p_sceneID)
                    return true;
            }
            
            // A missing scene is logged as an error here too, even though the result is only
            // false.
            Debug.LogError("Scene with " + p_sceneID + " index not found");
            return false;
        }

        public string GetActiveSceneID()
        {
            // The active scene's name is the same form of ID that the build-list lookups compare
            // against.
            return SceneManager.GetActiveScene().name;
        }

        public List<string> GetAllBindScenesNames()
        {
            List<string> sceneNames = new List<string>();
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                string[] path = SceneUtility.GetScenePathByBuildIndex(i).Split('/');
                string[] sceneName = path[^1].Split('.');

                // Names are added in build-index order, so a name's position in the list equals
                // its build index.
                sceneNames.Add(sceneName[0]);
            }
            return sceneNames;
        }
    }
}
