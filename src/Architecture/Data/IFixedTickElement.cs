namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Interface for FixedUpdate logic. Called every FixedUpdate frame - using with framerate dependency to physics systems - high FPS, better accuracy.
    /// </summary>
    public interface IFixedTickElement : IContainerElement
    {
        /// <summary>
        /// Runs at the physics step rate rather than once per rendered frame, so work that needs a
        /// fixed time step goes here.
        /// </summary>
        void FixedTickElement();
    }
}
