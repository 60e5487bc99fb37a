/*
 * Builds and drives one object container per GameObject. Install takes the scene container,
 * settles the guid, creates the container, hooks scene disposal and runs the installer components.
 * Initialize then initializes the container, adds tick forwarders only for the kinds of tick it
 * needs, and raises OnContainerInstalled. Unity's enable, disable, start and destroy messages
 * reach the container only once it is initialized, and either destruction or scene disposal
 * disposes it.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using UnityEngine.Analytics;


namespace ElleLia.Core.Architecture.Logic
{
    [DisallowMultipleComponent]
    public class ObjectInstaller : MonoBehaviour
    {        
        public event Action<ObjectInstaller> OnContainerInstalled;
        
        /// <summary>
        /// When set, only _installers run, in list order; otherwise every ObjectContainerInstaller
        /// component on this GameObject runs.
        /// </summary>
        [SerializeField] private bool _useInstallerList;
        [SerializeField] private ObjectContainerInstaller[] _installers;
        [SerializeField] private bool _randomizeIfEmpty;
        [SerializeField] private Gender _gender = Gender.Unknown;
        
        [SerializeField] private bool _edit;
        [SerializeField] public string _guid;

        private ObjectContainer _container;
        private bool _initialized;
        
        public Gender Gender => _gender;
        public bool Initialized => _initialized;
        public IObjectContainer ObjectContainer => _container;

        internal void Install(SceneContainer p_sceneContainer)
        {
            // A missing, Guid.Empty or unparsable guid is replaced with a random one when
            // _randomizeIfEmpty is set, and with Guid.Empty otherwise; the replacement is written
            // back to _guid.
            if (string.IsNullOrEmpty(_guid) || _guid == Guid.Empty.ToString() || !Guid.TryParse(_guid, out var guid))
            {
                _guid = _randomizeIfEmpty ? Guid.NewGuid().ToString() : Guid.Empty.ToString();
            }
            
            // new Guid cannot fail here, because _guid was just validated or replaced.
            _container = new ObjectContainer(p_sceneContainer, gameObject, new Guid(_guid), _gender);
            // Disposing the scene disposes this object's container; OnDestroy removes this handler
            // again.
            p_sceneContainer.OnDisposed += Dispose;
            RunInstall();
        }

        //Initialize containers and bind them when ProjectData loaded
        internal void Initialize()
        {
            _container.Initialize();
            // Tick forwarders are added only for the tick kinds present, so objects without tick
            // elements get no per-frame Unity calls.
            if(_container.HasTicksElements) gameObject.AddComponent<ObjectInstallerTick>();
            if(_container.HasLateTicksElements) gameObject.AddComponent<ObjectInstallerLateTick>();
            if(_container.HasFixedTicksElements) gameObject.AddComponent<ObjectContainerFixedTick>();
            _initialized = true;
            // Raised after _initialized is set, so listeners already see Initialized as true.
            OnContainerInstalled?.Invoke(this);
        }

        public void Start()
        {
            // Start also enables the container, so a container initialized after OnEnable ran
            // still gets enabled.
            if(_container is {IsInitialized: true})
            {
                _container?.Enable();
            }
        }

        public void OnDestroy()
        {
            // A destroyed object stops listening to its scene, which would dispose it once more.
            if (_container != null) _container.Scene.OnDisposed -= Dispose;
            // Dispose acts only on an initialized container, so destroying an object that never
            // initialized disposes nothing.
            Dispose();
        }

        private void Dispose()
        {
            if(_container is {IsInitialized: true})
            {
                _container?.Dispose();
            }
        }

        public void OnEnable()
        {
            if(_container is {IsInitialized: true})
            {
                _container?.Enable();
            }
        }

        public void OnDisable()
        {
            if(_container is {IsInitialized: true})
            {
                _container?.Disable();
            }
        }

        private void RunInstall()
        {
            ObjectContainerInstaller[] installers = _useInstallerList ? _installers : GetComponents<ObjectContainerInstaller>();
            foreach (ObjectContainerInstaller installer in installers)
            {
                // Container is assigned before Install, so each installer can build on the shared
                // object container.
                installer.Container = _container;
                installer.Install();
            }
        }
    }
}
