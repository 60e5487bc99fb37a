namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Blocker signal of the object scope, counted by the object block signal manager.
    /// </summary>
    public interface IObjectSignalBlocker : ISignalBlocker, IObjectSignal
    {
    }
}
