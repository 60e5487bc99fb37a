/*
 * Base value for one plain statistic, paired with its inspector reference. The constructor creates
 * the reference so StatisticID works on new instances, and each StatisticID read builds a fresh
 * UlongID.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Helpers;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class StatisticData
    {
        public UlongID StatisticID => new UlongID(_statisticReference.ReferenceID);
        public float Value => _value;
        
        [SerializeField]
        private InspectorStatisticReference _statisticReference;
        [SerializeField]
        private float _value;

        public StatisticData()
        {
            _statisticReference = new InspectorStatisticReference();
        }
    }
}
