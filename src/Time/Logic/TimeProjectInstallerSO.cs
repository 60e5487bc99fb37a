/*
 * Binds ITimeProjectManager to one shared TimeProjectManager built with this config asset; NonLazy
 * builds it when bindings install, not on first request.
 */
using ElleLia.Core.Time.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Time.Logic
{
    [CreateAssetMenu(menuName = "Installers/Core/Project/Time Installer")]
    public class TimeProjectInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] TimeProjectConfigSO _timeProjectConfig;
        
        public override void InstallBindings()
        {
            Container.Bind<ITimeProjectManager>().To<TimeProjectManager>().AsSingle().WithArguments(_timeProjectConfig).NonLazy();
        }
    }
}
