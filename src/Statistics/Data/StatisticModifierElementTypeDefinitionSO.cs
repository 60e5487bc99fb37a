using System;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    /// <summary>
    /// Saved values that are statistic modifiers, as the modifier of a statistic effect.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/Save/Savable Type Definitions/Statistic Modifier")]
    public sealed class StatisticModifierElementTypeDefinitionSO : SaveElementTypeDefinitionSO
    {
        public override Type Type => typeof(StatisticModifier);

        public override TypeInspectorValue InspectorValue => new TypeInspectorValue<StatisticModifier>(null);
    }
}
