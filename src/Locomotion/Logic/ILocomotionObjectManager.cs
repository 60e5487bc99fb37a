using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Locomotion.Logic
{
    /// <summary>
    /// Common locomotion manager interface, linked to each selectable unit.
    /// </summary>
    public interface ILocomotionObjectManager : ILogicManager<IObjectContainer>, IInitializeElement, IDisposeElement, ITickElement
    {
        /// <summary>
        /// Returns true if character is on the ground.
        /// </summary>
        bool IsGrounded { get; }
        
        /// <summary>
        /// Returns true if character is moving.
        /// </summary>
        bool IsMoving { get; }
    }
}
