/*
 * Serialized container for the exhaustible statistic settings of one object. ExhaustibleStatistics
 * hands out the stored array itself, so changes made through it alter this data.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class ManagerExhaustibleData
    {
        [SerializeField]
        private ExhaustibleStatisticData[] _exhaulisterStatistics;

        public ExhaustibleStatisticData[] ExhaustibleStatistics => _exhaulisterStatistics;

        public void ValidateStats(StatisticData[] p_statistics)
        {
        }

        private void CheckForMissingDefinitions()
        {
        }

        private void AddFunc()
        {
        }
    }
}
