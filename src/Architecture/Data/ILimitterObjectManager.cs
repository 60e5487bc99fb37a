using System;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Flags of an object limitter.
    /// </summary>
    [Flags]
    public enum ObjectLimitterFlags : byte
    {
        BlockedByConstruction = 0,
    }

    /// <summary>
    /// Interface for managing at which moment of calculations object should be blocked - not allowed to calculate anything to tick priority optimization.
    /// </summary>
    public interface ILimitterObjectManager : ILogicManager<IObjectContainer>, IDisposeElement
    {
        /// <summary>
        /// Invokes when flags are changed.
        /// </summary>
        event Action OnFlagsChanged;

        /// <summary>
        /// True while any flag blocks the object's calculations. Ticking code should check it
        /// before doing work.
        /// </summary>
        bool IsLimited { get; }

        /// <summary>
        /// Add flag to the limitter to block object calculations on appropriated moment.
        /// </summary>
        /// <param name="p_flag"></param>
        void Add(ObjectLimitterFlags p_flag);

        /// <summary>
        /// Remove flag from the limitter to enable object calculations on appropriated moment.
        /// </summary>
        /// <param name="p_flag"></param>
        void Remove(ObjectLimitterFlags p_flag);

        /// <summary>
        /// Check if flag is set.
        /// </summary>
        /// <param name="p_flag"></param>
        /// <returns>True if flag is set.</returns>
        bool Has(ObjectLimitterFlags p_flag);
    }
}
