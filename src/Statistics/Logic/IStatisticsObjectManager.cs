/*
 * Per-object statistics manager that ticks and is saveable. It keeps plain and exhaustible
 * statistics in two dictionaries keyed by UintID, and the regenerable exhaustibles in a separate
 * collection. Each lookup accepts either a UintID or a UlongID, and p_throwError defaults to true.
 * TogglePause takes a single pause flag.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{
    public interface IStatisticsObjectManager : ILogicManager<IObjectContainer>, ITickElement, ISaveable
    {
        StatisticsObjectConfigSO Config { get; }
        IReadOnlyDictionary<UintID, IStatistic> Statistics { get; }
        IReadOnlyDictionary<UintID, IExhaustibleStatistic> Exhaustibles { get; }
        IReadOnlyCollection<IExhaustibleStatistic> Regenerables { get; }

        IStatistic GetStatistic(UintID p_id, bool p_throwError = true);
        IStatistic GetStatistic(UlongID p_id, bool p_throwError = true);
        IExhaustibleStatistic GetExhaustibleStatistic(UintID p_id, bool p_throwError = true);
        IExhaustibleStatistic GetExhaustibleStatistic(UlongID p_id, bool p_throwError = true);
        void TogglePause(bool p_isPaused);
    }
}
