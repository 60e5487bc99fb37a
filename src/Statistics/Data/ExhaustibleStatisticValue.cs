/*
 * Runtime wrapper over one ExhaustibleStatisticValueData that picks a constant or a
 * dependency-backed implementation once, at construction. A dependent value cannot compute
 * anything until a caller assigns the statistic it depends on through DependencyStatistic, using
 * DependencyStatisticID to find it; until then GetValue throws.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Logic;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    public class ExhaustibleStatisticValue
    {
        /// <summary>
        /// The implementations are structs held through the interface field, so each is boxed once
        /// and this setter changes that boxed copy, which later GetValue calls read.
        /// </summary>
        public IStatistic DependencyStatistic { get => _value.DependencyStatistic; set => _value.DependencyStatistic = value; }
        public UintID DependencyStatisticID => _value.DependencyStatisticID;
        
        public bool HasDependency => _data.HasParentValue;
        /// <summary>
        /// False whenever no dependency statistic is assigned, which is the case for constant
        /// values unless a caller sets one.
        /// </summary>
        public bool IsPercentage => _value.DependencyStatistic != null && _value.DependencyStatistic.Definition.IsPercentageStat;

        public float GetValue(bool p_includePositiveModifiers = true, bool p_includeNegativeModifiers = true) => _value.GetValue(p_includePositiveModifiers, p_includeNegativeModifiers);

        private readonly IValue _value;
        private readonly ExhaustibleStatisticValueData _data;
        
        public ExhaustibleStatisticValue(ExhaustibleStatisticValueData p_data)
        {
            _data = p_data;
            
            if(p_data.HasParentValue)
                _value = new DynamicValue(p_data);
            else
                _value = new ConstValue(p_data);
        }

        /// <summary>
        /// Returns the stored constant and ignores both modifier flags; its dependency ID is the
        /// default UintID.
        /// </summary>
        private struct ConstValue : IValue
        {
            public IStatistic DependencyStatistic { get; set; }
            public UintID DependencyStatisticID => default;

            private readonly float _constValue;
            
            public ConstValue(ExhaustibleStatisticValueData p_data)
            {
                DependencyStatistic = null;
                _constValue = p_data.ConstValue;
            }

            public float GetValue(bool p_includePositiveModifiers, bool p_includeNegativeModifiers)
            {
                return _constValue;
            }
        }
        
        /// <summary>
        /// Forwards GetValue, with both modifier flags, to the assigned dependency statistic, so
        /// its result follows that statistic's current value.
        /// </summary>
        private struct DynamicValue : IValue
        {
            public IStatistic DependencyStatistic { get; set; }
            public UintID DependencyStatisticID => _data.ParentStatisticID;
            
            private readonly ExhaustibleStatisticValueData _data;

            internal DynamicValue(ExhaustibleStatisticValueData p_data)
            {
                DependencyStatistic = null;
                _data = p_data;
            }

            public float GetValue(bool p_includePositiveModifiers, bool p_includeNegativeModifiers)
            {
                // Throws instead of returning a placeholder, so a value read before its dependency
                // is resolved fails at once.
                if (DependencyStatistic == null)
                    throw new NullReferenceException("Unresolved dependency");

                return DependencyStatistic.GetValue(p_includePositiveModifiers, p_includeNegativeModifiers);
            }
        }

        private interface IValue
        {
            IStatistic DependencyStatistic { get; set; }
            UintID DependencyStatisticID { get; }
            float GetValue(bool p_includePositiveModifiers, bool p_includeNegativeModifiers);
        }
    }
}
