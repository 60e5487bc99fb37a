namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Interface for LateUpdate method. Called every frame after Update method.
    /// </summary>
    public interface ILateTickElement : IContainerElement
    {
        /// <summary>
        /// Runs every frame after all Update calls, so it sees this frame's final state.
        /// </summary>
        void LateTickElement();
    }
}
