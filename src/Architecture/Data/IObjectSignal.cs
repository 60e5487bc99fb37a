namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Signal of the object scope, carried by the ObjectSignalBus.
    /// </summary>
    public interface IObjectSignal : ISignal
    {
    }
}
