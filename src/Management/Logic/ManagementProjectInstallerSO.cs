/*
 * Project-level Zenject installer asset that binds three shared managers, each created eagerly:
 * the game manager, the scene loader and the coroutine runner.
 */
namespace ElleLia.Core.Management.Logic
{
    using UnityEngine;
    using Zenject;

    [CreateAssetMenu(menuName = "Installers/Core/Project/Management Installer")]
    public class ManagementProjectInstallerSO : ScriptableObjectInstaller
    {
        [Space] [SerializeField] private GameObject _coroutinesManager;

        public override void InstallBindings()
        {
            this.Container.Bind<IGameProjectManager>()
                .To<GameProjectManager>()
                .AsSingle()
                .NonLazy();

            // The coroutine runner is a component, so it comes from a fresh instance of the
            // assigned prefab, and that prefab must carry a CoroutinesProjectManager.
            this.Container.Bind<ICoroutinesProjectManager>()
                .To<CoroutinesProjectManager>()
                .FromComponentInNewPrefab(this._coroutinesManager)
                .AsSingle()
                .NonLazy();

            this.Container.Bind<IScenesProjectManager>()
                .To<ScenesProjectManager>()
                .AsSingle()
                .NonLazy();
        }
    }
}
