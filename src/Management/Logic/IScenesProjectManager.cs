using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Architecture.Presentation;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    /// <summary>
    /// Handles all project scene actions.
    /// </summary>
    public interface IScenesProjectManager : ILogicManager<IProjectContainer>
    {
        /// <summary>
        /// Raised with the build index before the scene starts loading.
        /// </summary>
        event Action<int> OnLoadingScene;
        /// <summary>
        /// Raised with the build index once the load is asked for, or once an async load completes.
        /// </summary>
        event Action<int> OnLoadedScene;
        void LoadScene(int p_sceneIndex);
        /// <summary>
        /// Returns Unity's AsyncOperation, so callers can track progress or activate the scene
        /// later.
        /// </summary>
        AsyncOperation LoadSceneAsync(int p_sceneIndex);
        int GetIndexOfActiveScene();
        /// <summary>
        /// Turns a scene ID string into a build index. Check SceneIdIsInBuild first.
        /// </summary>
        int GetBuildIndexByID(string p_id);
        string GetActiveSceneID();
        bool SceneIdIsInBuild(string p_sceneID);
        List<string> GetAllBindScenesNames();
    }
}
