namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Marker of every element that a container holds, whatever the container's type.
    /// </summary>
    public interface IContainerElement
    {
    }
}
