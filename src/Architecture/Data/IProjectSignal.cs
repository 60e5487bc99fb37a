namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Signal of the project scope, carried by the ProjectSignalBus.
    /// </summary>
    public interface IProjectSignal : ISignal
    {
    }
}
