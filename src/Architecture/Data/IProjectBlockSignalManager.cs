namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Block signal manager of the project scope.
    /// </summary>
    public interface IProjectBlockSignalManager : IBlockSignalManager<IProjectSignalBlocker>
    {
    }
}
