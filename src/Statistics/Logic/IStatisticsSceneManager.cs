/*
 * Scene-level statistics manager that implements IInitializeElement and exposes its
 * StatisticsSceneConfigSO.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{
    public interface IStatisticsSceneManager : ILogicManager<ISceneContainer>, IInitializeElement
    {
        StatisticsSceneConfigSO Config { get; }
    }
}
