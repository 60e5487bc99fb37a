using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// Logic manager responsible for handling logic processes in appropriate container.
    /// </summary>
    /// <typeparam name="TContainer">Appropriate container that manage <see cref="ILogicManager{TContainer}"/> element.</typeparam>
    public interface ILogicManager<out TContainer> : IContainerElement<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        /// <summary>
        /// Container that manages this logic manager.
        /// </summary>
        TContainer Container { get; }
    }
}
