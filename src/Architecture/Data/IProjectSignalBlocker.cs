namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Blocker signal of the project scope, counted by the project block signal manager.
    /// </summary>
    public interface IProjectSignalBlocker : ISignalBlocker, IProjectSignal
    {
    }
}
