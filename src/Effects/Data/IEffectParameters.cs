namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Common interface for effect parameters.
    /// </summary>
    public interface IEffectParameters
    {
        /// <summary>
        /// Copy the effect data.
        /// </summary>
        /// <returns>Copyed data from data instance.</returns>
        IEffectParameters Copy();
    }
}
