/*
 * Scene-level container that gathers every ObjectInstaller from the loaded scenes and runs them in
 * two passes on Initialize: all installs, then the base initialization, then all installer
 * initializations. Each installer call is wrapped so that one failure is logged and the rest
 * continue. It keeps the list of object containers, which add themselves on construction and
 * remove themselves on dispose. Prefabs instantiated later through InstantiatePrefab have their
 * installers run at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Architecture.Data
{
    public sealed class SceneContainer : DefaultContainer<IContainerElement<ISceneContainer>>, ISceneContainer
    {
        #region Environment

        private readonly DiContainer _diContainer;
        /// <summary>
        /// Object containers register here from their constructors and leave on Dispose. Capacity
        /// starts at 1024, and Objects exposes the list read-only.
        /// </summary>
        private readonly List<IObjectContainer> _objects;

        #endregion

        #region Properties

        public IProjectContainer Project { get; }
        public SceneSignalBus SceneSignalBus { get; }
        public ISceneBlockSignalManager SceneBlockSignalManager { get; }

        public IReadOnlyList<IObjectContainer> Objects => _objects;

        #endregion

        #region Events

        public event Action OnInitialized;
        public event Action OnDisposed;

        public event Action<IObjectContainer> OnAddedObject;
        public event Action<IObjectContainer> OnRemovedObject;

        #endregion

        #region Constructor

        public SceneContainer(IProjectContainer p_project, DiContainer p_diContainer,
            SceneSignalBus p_signalBus, ISceneBlockSignalManager p_blockSignalManager)
        {
            _diContainer = p_diContainer;
            Project = p_project;
            SceneSignalBus = p_signalBus;
            SceneBlockSignalManager = p_blockSignalManager;
            _objects = new List<IObjectContainer>(1024);

            // Starts with the project's current pause state, then follows each ToggleTickPause
            // broadcast through ToggledPauseHandler.
            _paused = ((ProjectContainer) Project).IsPaused;
            ((ProjectContainer) Project).OnToggledPause += ToggledPauseHandler;
        }

        #endregion
        
        #region Overrided methods
        /// <summary>
        /// Every installer runs Install before any runs Initialize, with base.Initialize in
        /// between, so an installer's Initialize can rely on all scene objects being installed.
        /// OnInitialized fires last.
        /// </summary>
        public override void Initialize()
        {
            List<ObjectInstaller> objectInstallers = GetAllObjectInstallers();

            InstallSceneObjects(objectInstallers);
            base.Initialize();
            InitializeSceneObjects(objectInstallers);

            OnInitialized?.Invoke();
        }
        
        /// <summary>
        /// Unsubscribes from pause first. OnDisposed fires only after base.Dispose has returned.
        /// </summary>
        public override void Dispose()
        {
            ((ProjectContainer) Project).OnToggledPause -= ToggledPauseHandler;
            base.Dispose();

            OnDisposed?.Invoke();
        }
        #endregion

        #region Methods

        #region Instantiating

        /// <summary>
        /// Runtime instances install and initialize each installer back to back with no try/catch,
        /// so one exception stops the rest and reaches the caller. The cast throws if the
        /// instantiated object is not a GameObject.
        /// </summary>
        public GameObject InstantiatePrefab(Object p_prefab)
        {
            var go = (GameObject) Object.Instantiate(p_prefab);

            foreach (var installer in GetInstallersFromObject(go))
            {
                installer.Install(this);
                installer.Initialize();
            }

            return go;
        }

        public GameObject InstantiatePrefab(Object p_prefab, Transform p_parentTransform)
        {
            // Parenting happens after the installers have run, so they see the object at the scene
            // root.
            var go = InstantiatePrefab(p_prefab);
            go.transform.SetParent(p_parentTransform);
            return go;
        }

        public GameObject InstantiatePrefab(Object p_prefab, Vector3 p_position, Quaternion p_rotation,
            Transform p_parentTransform)
        {
            // SetParent keeps the world position, and SetPositionAndRotation then sets world
            // values, so the final pose does not depend on the parent's transform.
            var go = InstantiatePrefab(p_prefab);
            go.transform.SetParent(p_parentTransform);
            go.transform.SetPositionAndRotation(p_position, p_rotation);
            return go;
        }

        public T InstantiatePrefabForManager<T>(Object p_prefab) where T : class, IContainerElement<IObjectContainer>
        {
            // Reads the installer on the instance's root object and returns the T element of that
            // installer's object container.
            return InstantiatePrefab(p_prefab).GetComponent<ObjectInstaller>().ObjectContainer.GetElement<T>();
        }

        public T InstantiatePrefabForComponent<T>(Object p_prefab, Vector3 p_position, Quaternion p_rotation,
            Transform p_parentTransform) where T : MonoBehaviour
        {
            return InstantiatePrefab(p_prefab, p_position, p_rotation, p_parentTransform)
                .GetComponent<T>();
        }

        #endregion

        #region Zenject

        public T ResolveFromZenject<T>() => _diContainer.Resolve<T>();

        #endregion

        #region Object work

        internal void AddObject(IObjectContainer p_container)
        {
            // Duplicates are not rejected, and OnAddedObject fires on every call.
            _objects.Add(p_container);
            OnAddedObject?.Invoke(p_container);
        }

        internal void RemoveObject(IObjectContainer p_container)
        {
            // List.Remove drops only the first match and does nothing if the container is absent,
            // yet OnRemovedObject fires either way.
            _objects.Remove(p_container);
            OnRemovedObject?.Invoke(p_container);
        }

        #region Install Scene Objects

        #region Private Methods

        private List<ObjectInstaller> GetAllObjectInstallers()
        {
            var list = new List<ObjectInstaller>(1024);

            // Walks every loaded scene and collects the installers under each root object.
            for (var i = 0; i < SceneManager.loadedSceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                var gameObjects = scene.GetRootGameObjects();

                foreach (var go in gameObjects)
                {
                    list.AddRange(GetInstallersFromObject(go));
                }
            }

            return list;
        }

        private ObjectInstaller[] GetInstallersFromObject(GameObject p_gameObject)
        {
            // GetComponentsInChildren lists parents before their children and skips inactive
            // objects; reversing the list puts children first. Example: root A with child B yields
            // A, B, reversed to B, A, so B installs and initializes before A.
            return p_gameObject.GetComponentsInChildren<ObjectInstaller>()
                .Reverse()
                .ToArray();
        }

        private void InstallSceneObjects(List<ObjectInstaller> p_installers)
        {
            // A failing Install is logged with the installer as context and skipped, but that
            // installer still gets its Initialize call in the second pass.
            foreach (var objectInstaller in p_installers)
            {
                try
                {
                    objectInstaller.Install(this);
                }
                catch (Exception exception)
                {
                    Debug.LogError("Exception thrown on installing " + objectInstaller.name, objectInstaller);
                    Debug.LogException(exception, objectInstaller);
                }
            }
        }
        
        private void InitializeSceneObjects(List<ObjectInstaller> p_installers)
        {
            foreach (var objectInstaller in p_installers)
            {
                try
                {
                    objectInstaller.Initialize();
                }
                catch (Exception exception)
                {
                    Debug.LogError("Exception thrown on Initializing " + objectInstaller.name, objectInstaller);
                    Debug.LogException(exception, objectInstaller);
                }
            }
        }

        #endregion

        #endregion

        #endregion

        private void ToggledPauseHandler(bool p_mode)
        {
            _paused = p_mode;
        }

        #endregion
    }
}
