namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Common interface that is invoked after construction of an element. Invokes after Construct, but before Start method.
    /// </summary>
    public interface IInitializeElement : IContainerElement
    {
        /// <summary>
        /// Runs after construction and before Start, so it must not rely on anything that Start
        /// sets up.
        /// </summary>
        void InitializeElement();
    }
}
