namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Block signal manager of the scene scope.
    /// </summary>
    public interface ISceneBlockSignalManager : IBlockSignalManager<ISceneSignalBlocker>
    {
    }
}
