/*
 * Definition asset for a plain statistic: whether it is a percentage, and whether and which fields
 * of an exhaustible statistic it affects. The static import lets FieldType be named without its
 * enclosing class.
 */
using UnityEngine;
using static ElleLia.Core.Statistics.Data.ExhaustibleStatisticData;

namespace ElleLia.Core.Statistics.Data
{
    [CreateAssetMenu(menuName = "Core/Statistics/Statistic Definition")]
    public class StatisticDefinitionSO : StatisticsDatabaseElementSO
    {
        [SerializeField]
        private bool _isPercentageStat;
        [SerializeField]
        private bool _affectsOnExhaustible;
        [SerializeField]
        private InspectorExhaustibleStatisticReference _exhaustibleStatistic;
        /// <summary>
        /// This is a flags value, so one statistic can affect several fields, e.g. MinValue |
        /// MaxValue.
        /// </summary>
        [SerializeField]
        private FieldType _exhaustibleStatisticField;
        
        public override string ElementName => name.Replace("_", " ").Replace("Scheme", string.Empty)
            .Replace("Definition", string.Empty).Replace("SO", string.Empty);
        
        public bool IsPercentageStat => _isPercentageStat;
        public bool AffectsOnExhaustible => _affectsOnExhaustible;
        public InspectorExhaustibleStatisticReference ExhaustibleStatistic => _exhaustibleStatistic;
        public FieldType ExhaustibleStatisticField => _exhaustibleStatisticField;
    }
}
