/*
 * Definition asset for an exhaustible statistic whose display name comes from the asset name, e.g.
 * "Stamina_DefinitionSO" becomes "Stamina " after the replacements.
 */
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [CreateAssetMenu(menuName = "Core/Statistics/Exhaustible Statistic Definition")]
    public class ExhaustibleStatisticDefinitionSO : StatisticsDatabaseElementSO
    {
        public override string ElementName => name.Replace("_", " ").Replace("Scheme", string.Empty)
            .Replace("Definition", string.Empty).Replace("SO", string.Empty);

        public string Name => ElementName;
    }
}
