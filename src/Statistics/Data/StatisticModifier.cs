/*
 * Serializable modifier holding a flat or percentage amount. Setting Value stores it and then
 * raises OnUpdate, while the constructor assigns the field directly and raises nothing;
 * IsPercentage is fixed after construction.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class StatisticModifier : IStatisticModifier
    {
        public float Value
        {
            get => _value;
            set
            {
                _value = value;

                OnUpdate?.Invoke();
            }
        }
        public bool IsPercentage => _isPercentage;
        
        public event Action OnUpdate;
        
        [SerializeField]
        private float _value;
        [SerializeField]
        private bool _isPercentage;
        
        public StatisticModifier(float p_value, bool p_isPercentage)
        {
            _value = p_value;
            _isPercentage = p_isPercentage;
        }
    }
}
