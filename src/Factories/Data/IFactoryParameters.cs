namespace ElleLia.Core.Factories.Data
{
    /// <summary>
    /// Parameters that a factory gets to build an object.
    /// </summary>
    public interface IFactoryParameters
    {
    }
}
