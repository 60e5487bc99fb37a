/*
 * Serialized container for the plain statistic settings of one object; Statistics returns the
 * stored array itself, not a copy.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class ManagerStatisticData
    {
        [SerializeField]
        private StatisticData[] _statistics;
        
        public StatisticData[] Statistics => _statistics;

        private void ValidateArray()
        {
        }

        private void AddFunc()
        {
        }
    }
}
