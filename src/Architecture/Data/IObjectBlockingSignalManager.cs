namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Block signal manager of the object scope.
    /// </summary>
    public interface IObjectBlockingSignalManager : IBlockSignalManager<IObjectSignalBlocker>
    {
    }
}
