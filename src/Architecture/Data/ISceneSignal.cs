namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Signal of the scene scope, carried by the SceneSignalBus.
    /// </summary>
    public interface ISceneSignal : ISignal
    {
    }
}
