/*
 * Zenject installer that binds IStatisticsSceneManager to one StatisticsSceneManager built with
 * _config as an argument. NonLazy makes the container create it when the container initializes,
 * instead of on first request.
 */
using ElleLia.Core.Statistics.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Statistics.Logic
{
    [CreateAssetMenu(menuName = "Core/Statistics/Statistics Scene Installer")]
    public class StatisticsSceneInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField]
        private StatisticsSceneConfigSO _config;
        public override void InstallBindings()
        {
            Container
                .Bind<IStatisticsSceneManager>()
                .To<StatisticsSceneManager>()
                .AsSingle()
                .WithArguments(_config)
                .NonLazy();
        }
    }
}
