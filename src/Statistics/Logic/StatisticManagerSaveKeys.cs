namespace ElleLia.Core.Statistics.Logic
{
    /// <summary>
    /// Element IDs of the statistics manager's values in its register.
    /// </summary>
    public enum StatisticManagerSaveKeys : uint
    {
        StatisticDictionary
    }
}
