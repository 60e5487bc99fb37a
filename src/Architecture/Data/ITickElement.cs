namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Common interface for managing Update logic with framerate independency.
    /// </summary>
    public interface ITickElement : IContainerElement
    {
        /// <summary>
        /// Runs once per rendered frame, so use the frame's delta time for anything time-based.
        /// </summary>
        void TickElement();
    }
}
