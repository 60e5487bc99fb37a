using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  Represents an <see cref="ISignal"/> that can block signal firing and handler subscription. 
    ///  When is blocked - signal will not be fired and handlers will not be subscribed.
    /// </summary>
    public interface ISignalBlocker : ISignal
    {
        /// <summary>
        /// While active, firing the signal and subscribing handlers are both blocked. It is
        /// settable so blocking can be switched at runtime.
        /// </summary>
        bool IsActive { get; set; }
    }
}
