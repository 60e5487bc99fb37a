/*
 * Serializable settings for one exhaustible statistic: which statistic it is, its initial, minimum
 * and maximum values, and its regeneration amount, delay and cooldown. Each value is an
 * ExhaustibleStatisticValueData that is either a constant or taken from another statistic, and
 * Dependencies collects the IDs of those other statistics.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class ExhaustibleStatisticData
    {
        public ExhaustibleStatisticValueData InitialValue => _initialValue;
        public UlongID StatisticID => new UlongID(_statisticReference.ReferenceID);
        public ExhaustibleStatisticValueData MinValue => _minValue;
        public ExhaustibleStatisticValueData MaxValue => _maxValue;
        /// <summary>
        /// Either flag makes the statistic regenerable, so clearing one of them alone does not turn
        /// regeneration off.
        /// </summary>
        public bool IsRegenerable => _isRegenerable || _forcedRegenerable;
        public ExhaustibleStatisticValueData RegenerationValue => _regenerationValue;
        public ExhaustibleStatisticValueData RegenerationDelay => _regenerationDelay;
        public ExhaustibleStatisticValueData RegenerationCooldown => _regenerationCooldown;

        [SerializeField]
        private InspectorExhaustibleStatisticReference _statisticReference;
        [SerializeField]
        private ExhaustibleStatisticValueData _initialValue;
        [SerializeField]
        private ExhaustibleStatisticValueData _minValue;
        [SerializeField]
        private ExhaustibleStatisticValueData _maxValue;
        [SerializeField]
        private bool _isRegenerable;
        [SerializeField]
        private bool _forcedRegenerable;
        [SerializeField]
        private ExhaustibleStatisticValueData _regenerationValue;
        [SerializeField]
        private ExhaustibleStatisticValueData _regenerationDelay;
        [Tooltip(
            "If cooldown is equal to 0, then the regeneration value will be added smoothly with DeltaTime over 1 second." +
            "\nIf the cooldown is greater than 0, " +
            "then the exact regeneration value will be added every cooldown time")]
        [SerializeField]
        private ExhaustibleStatisticValueData _regenerationCooldown;
        
        /// <summary>
        /// Creates the reference up front so StatisticID can be read on an instance built in code.
        /// </summary>
        public ExhaustibleStatisticData()
        {
            _statisticReference = new InspectorExhaustibleStatisticReference();
        }
        
        /// <summary>
        /// Each member is a distinct bit so one value can mark several fields at once, e.g.
        /// MinValue | MaxValue = 6.
        /// </summary>
        [Flags]
        public enum FieldType
        {
            InitialValue = 1 << 0,
            MinValue = 1 << 1,
            MaxValue = 1 << 2,
            RegenerationValue = 1 << 3,
            RegenerationDelay = 1 << 4,
            RegenerationCooldown = 1 << 5
        }

        /// <summary>
        /// Gathers the six values in declaration order, keeps those with a parent and returns their
        /// parent IDs. Duplicates stay, so a min and a max both bound to the same statistic give
        /// that ID twice, and a statistic made only of constants gives an empty array.
        /// </summary>
        public UintID[] Dependencies => new ExhaustibleStatisticValueData[]
            {
                _initialValue,
                _minValue,
                _maxValue,
                _regenerationValue,
                _regenerationDelay,
                _regenerationCooldown
            }
            .Where(p_statData => p_statData.HasParentValue)
            .Select(p_statData => p_statData.ParentStatisticID).ToArray();
    }
}
