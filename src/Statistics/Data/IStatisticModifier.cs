/*
 * Modifier for a statistic: a settable value, a percentage flag and an update event.
 */
using System;

namespace ElleLia.Core.Statistics.Data
{
    public interface IStatisticModifier
    {
        float Value { get; set; }
        bool IsPercentage { get; }

        event Action OnUpdate;
    }
}
