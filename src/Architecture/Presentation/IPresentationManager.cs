using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Architecture.Presentation
{
    /// <summary>
    /// Presentation manager is class responsible for handling connection with visual representation and game logic.
    /// Presentation managers are strictly connected to <see cref="ILogicManager{TContainer}"/>. 
    /// When the class responsible for visual representation is staled use Presentation manager <see cref="IPresentationManager{TContainer,TLogicManager}"/> to stabilize the connection.
    /// </summary>
    public interface IPresentationManager<out TContainer> : IContainerElement<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        /// <summary>
        /// Owning container. It is covariant, so a manager on a derived container can be used as
        /// one on a base container.
        /// </summary>
        TContainer Container { get; }
    }

    /// <summary>
    ///  Presentation manager is class responsible for handling connection with visual representation and game logic. 
    ///  Presentation managers are strictly connected to <see cref="ILogicManager{TContainer}"/>.
    ///  When the class responsible for visual representation is staled use Presentation manager <see cref="IPresentationManager{TContainer,TLogicManager}"/> to stabilize the connection.
    /// </summary>
    /// <typeparam name="TContainer"></typeparam>
    /// <typeparam name="TLogicManager"></typeparam>
    public interface IPresentationManager<out TContainer, out TLogicManager> : IContainerElement<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
        where TLogicManager : ILogicManager<TContainer>
    {
        /// <summary>
        /// Same container as the paired logic manager. Presentation should take its data from the
        /// logic manager and not keep its own state.
        /// </summary>
        TContainer Container { get; }
        /// <summary>
        /// Presentation reads from and forwards input to this manager. Keep game rules here, not in
        /// the presentation.
        /// </summary>
        TLogicManager LogicManager { get; }
    }
}
