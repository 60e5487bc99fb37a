/*
 * Contract for a statistic built from a definition and modifiers: IStatisticModifier instances are
 * added, removed or cleared. GetValue can leave out positive or negative modifiers, and by default
 * it includes both. ModifyValue maps a float to a float, and ValueUpdate and OnGetValue are its
 * events.
 */
using System;
using ElleLia.Core.Statistics.Data;
using ElleLia.Helpers;

namespace ElleLia.Core.Statistics.Logic
{
    public interface IStatistic
    {
        StatisticData Data { get; }
        StatisticDefinitionSO Definition { get; }
        bool IsPercentage { get; }

        event Action ValueUpdate;
        event FloatDelegate<IStatistic> OnGetValue;

        void AddModifier(IStatisticModifier p_modifier);
        void RemoveModifier(IStatisticModifier p_modifier);
        void RemoveAllModifiers();
        float GetValue(bool p_includePositiveModifiers = true, bool p_includeNegativeModifiers = true);
        float ModifyValue(float p_value);
        void PublishValueUpdate();
    }
}
