// Small working replacement for Zenject's contexts and kernel (Extenject, not served on NuGet). A
// context runs its ScriptableObject installers into its container, injects the MonoBehaviours of its
// objects, makes the NonLazy instances and initializes the IInitializables; then it ticks the tick
// interfaces every frame and disposes the IDisposables when it is destroyed. The ProjectContext lives
// across scene loads; each SceneContext's container is a child of the project's, with a SignalBus of its
// own that goes with its scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> _fixedTickables = new List<IFixedTickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer Container { get; private set; }

        public IEnumerable<ScriptableObjectInstaller> ScriptableObjectInstallers
        {
            get => _scriptableObjectInstallers;
            set => _scriptableObjectInstallers = value.ToList();
        }

        protected void Run(DiContainer p_container, IEnumerable<GameObject> p_injectRoots)
        {
            Container = p_container;
            Container.DefaultParent = transform;
            foreach (var installer in _scriptableObjectInstallers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }

            foreach (var root in p_injectRoots.ToArray())
            {
                foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true)) Container.Inject(behaviour);
            }

            Container.ResolveNonLazy();

            _tickables = Container.ResolveAllLocal<ITickable>();
            _lateTickables = Container.ResolveAllLocal<ILateTickable>();
            _fixedTickables = Container.ResolveAllLocal<IFixedTickable>();
            _disposables = Container.ResolveAllLocal<IDisposable>();
            foreach (var initializable in Container.ResolveAllLocal<IInitializable>()) initializable.Initialize();
        }

        private void Update() => _tickables.ForEach(t => t.Tick());
        private void LateUpdate() => _lateTickables.ForEach(t => t.LateTick());
        private void FixedUpdate() => _fixedTickables.ForEach(t => t.FixedTick());
        private void OnDestroy() => _disposables.ForEach(d => d.Dispose());
    }

    /// <summary>The one project context; it survives scene loads.</summary>
    public class ProjectContext : Context
    {
        public static ProjectContext Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Run(new DiContainer(), new[] {gameObject});
        }
    }

    /// <summary>A scene's context: it runs when its object wakes, with the objects of its scene.</summary>
    public class SceneContext : Context
    {
        private void Awake()
        {
            var container = new DiContainer(ProjectContext.Instance.Container);
            container.Bind<SignalBus>().AsSingle();
            Run(container, gameObject.scene.GetRootGameObjects());
        }
    }
}
