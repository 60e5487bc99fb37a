/*
 * A Zenject installer asset that binds EffectsSceneManager as the single IEffectsSceneManager. It
 * is created eagerly and receives this asset's scene config.
 */
using ElleLia.Core.Effects.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Effects.Logic
{
    [CreateAssetMenu(menuName = "Core/Effects/Effects Scene Installer")]
    public class EffectsSceneInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private EffectsSceneConfigSO _config;

        public override void InstallBindings()
        {
            Container.Bind<IEffectsSceneManager>().To<EffectsSceneManager>().AsSingle().WithArguments(_config).NonLazy();
        }
    }
}
