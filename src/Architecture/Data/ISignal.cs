namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Base of every signal that the scoped signal buses carry.
    /// </summary>
    public interface ISignal
    {
    }
}
