/*
 * Per-object statistics config asset. Both properties read straight through to the arrays held by
 * the two serialized wrappers, so they return those arrays, not copies.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [CreateAssetMenu(menuName = "Core/Statistics/Statistics Manager Config")]
    public class StatisticsObjectConfigSO : ScriptableObject
    {
        public StatisticData[] StatisticsData => _statisticsData.Statistics;
        public ExhaustibleStatisticData[] ExhaustibleStatisticsData => _exhaustibleStatisticsData.ExhaustibleStatistics;

        [SerializeField]
        private ManagerStatisticData _statisticsData;
        [SerializeField]
        private ManagerExhaustibleData _exhaustibleStatisticsData;
    }
}
