using ElleLia.Core.Effects.Data;

namespace ElleLia.Core.Effects.Logic
{
    /// <summary>
    /// Represents a condition that can be progressed.
    /// </summary>
    public interface IProgressCondition : ICondition
    {
        /// <summary>
        /// Gets the progress of the condition.
        /// </summary>
        float Progress { get; }
    }
}
