namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Represent condition to be met and then allow damage to be applied.
    /// </summary>
    public interface IConditionModifiable
    {
        /// <summary>
        /// Modifies the condition.
        /// </summary>
        void Modify(float p_modifier);
    }
}
