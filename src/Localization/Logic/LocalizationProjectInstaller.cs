/*
 * Zenject installer asset that binds ILocalizationProjectManager to one shared
 * LocalizationProjectManager, built eagerly when the container installs instead of on first
 * request.
 */
namespace ElleLia.Core.Localization.Logic
{
    using UnityEngine;
    using Zenject;

    [CreateAssetMenu(menuName = "Core/Localization/Localization Project Installer")]
    public class LocalizationProjectInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings() =>
            this.Container.Bind<ILocalizationProjectManager>()
                .To<LocalizationProjectManager>()
                .AsSingle()
                .NonLazy();
    }
}
