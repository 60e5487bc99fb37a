namespace ElleLia.Core.Statistics.Logic
{
    /// <summary>
    /// Element IDs of an exhaustible statistic's values in the statistic register.
    /// </summary>
    public enum StatisticSaveKeys : uint
    {
        PreviousRegenerationMode,
        CurrentRegenerationMode,
        RegenerationTimer,
        CooldownTimer,
        CurrentValue,
        CurrentPercentageValue
    }
}
