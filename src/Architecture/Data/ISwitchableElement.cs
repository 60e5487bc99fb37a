using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  Represents a container element strictly attached to the object container that can be switched on and off.
    /// </summary>
    public interface ISwitchableElement : IContainerElement<IObjectContainer>
    {
        /// <summary>
        /// Called when the owning object container is enabled. It must be reversible by
        /// DisableElement, since an object can be toggled many times.
        /// </summary>
        void EnableElement();
        void DisableElement();
    }
}
