/*
 * Binds ITimeSceneManager to one shared TimeSceneManager per scene container, built as soon as
 * bindings install.
 */
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Time.Logic
{
    [CreateAssetMenu(menuName = "Installers/Core/Scene/Time Installer")]
    public class TimeSceneInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ITimeSceneManager>().To<TimeSceneManager>().AsSingle().NonLazy();
        }
    }
}
