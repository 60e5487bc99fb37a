/*
 * Contract for a statistic whose value sits between a minimum and a maximum and can regenerate. It
 * exposes its initial value and bounds, Empty and Full flags, and regeneration settings (amount,
 * delay and cooldown) together with a RegenerationMode that can be set or reset. The value changes
 * through set, add, remove and min or max helpers, and IsValueSufficient takes the amount to be
 * removed. ResolveDependencies receives other IStatistic instances, and OnValueUpdate is its
 * change event.
 */
using System;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{
    public interface IExhaustibleStatistic
    {
        ExhaustibleStatisticData Data { get; }
        ExhaustibleStatisticDefinitionSO Definition { get; }
        string StatName { get; }
        bool IsEmpty { get; }
        bool IsFull { get; }
        float InitialValue { get; }
        float MaxValue { get; }
        float MinValue { get; }
        bool IsRegenerable { get; }
        float RegenerationValue { get; }
        float RegenerateDelay { get; }
        float RegenerateCooldown { get; }
        RegenerationMode CurrentRegenerationMode { get; }

        event Action OnValueUpdate;

        void ResolveDependencies(IStatistic[] p_dependencies);
        void SetRegenerationMode(RegenerationMode p_mode);
        void ResetRegenerationMode();
        void Regenerate();
        void ResetRegenerationTimers();
        bool IsValueSufficient(float p_removeValue);
        void SetValueToMax();
        void SetValueToMin();
        void SetValue(float p_value);
        void AddValue(float p_value);
        void RemoveValue(float p_value);
        float GetValue();
        void SetIsUnchangeable(bool p_set);
    }
}
