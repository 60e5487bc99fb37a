namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Kind of influence an effect has on the object.
    /// </summary>
    public enum AffectionType
    {
        /// <summary>
        /// Numeric values may be serialized, so keep them stable.
        /// </summary>
        Neutral = 0,
        Positive = 1,
        Negative = 2,
    }
}
