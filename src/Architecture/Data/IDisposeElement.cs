namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Interface, when container element reached end of it's lifetime - will be disposed.
    /// Can be used to manual disposal of the element in container.
    /// </summary>
    public interface IDisposeElement : IContainerElement
    {
        /// <summary>
        /// Ends the element's lifetime. The element must not be used by the container after this
        /// call.
        /// </summary>
        void DisposeElement();
    }
}
