namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Blocker signal of the scene scope, counted by the scene block signal manager.
    /// </summary>
    public interface ISceneSignalBlocker : ISignalBlocker, ISceneSignal
    {
    }
}
