/*
 * Zenject installer asset that binds ICoroutinesSceneManager to one CoroutinesSceneManager per
 * scene container, created eagerly at install time.
 */
namespace ElleLia.Core.Management.Logic
{
    using UnityEngine;
    using Zenject;

    [CreateAssetMenu(menuName = "Core/Management/Management Scene Installer")]
    public class ManagementSceneInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings() =>
            this.Container.Bind<ICoroutinesSceneManager>()
                .To<CoroutinesSceneManager>()
                .AsSingle()
                .NonLazy();
    }
}
