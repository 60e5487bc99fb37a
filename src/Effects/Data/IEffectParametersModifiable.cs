namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Represents effect parameters that can be modified by modifier in percent.
    /// </summary>
    public interface IEffectParametersModifiable
    {
        /// <summary>
        /// Modifies the data by the given modifier in percent.
        /// </summary>
        void Modify(float p_modifier);
    }
}
