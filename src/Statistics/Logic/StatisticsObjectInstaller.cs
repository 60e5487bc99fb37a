/*
 * Unity component that needs an ObjectInstaller on the same GameObject and holds a statistics
 * config asset. On Install it builds a StatisticsObjectManager for its container from that config.
 */
using UnityEngine;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{
    [RequireComponent(typeof(ObjectInstaller))]
    public class StatisticsObjectInstaller : ObjectContainerInstaller
    {
        [SerializeField] private StatisticsObjectConfigSO _config;

        public StatisticsObjectConfigSO Config => _config;

        public override void Install()
        {
            new StatisticsObjectManager(Container, _config);
        }
    }
}
