/*
 * Plain C# presentation manager bases that register themselves with their container when
 * constructed. The two-parameter form also fetches the container's TLogicManager, so that logic
 * manager must already be an element of the container when this constructor runs.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Architecture.Presentation
{
    public class PresentationManager<TContainer> : IPresentationManager<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        public TContainer Container { get; }

        public PresentationManager(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
        }
    }

    public class PresentationManager<TContainer, TLogicManager> : IPresentationManager<TContainer, TLogicManager>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
        where TLogicManager : class, ILogicManager<TContainer>
    {
        public TContainer Container { get; }
        public TLogicManager LogicManager { get; }

        public PresentationManager(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
            // The lookup runs after registration, so this manager is already an element of the
            // container when it asks for its logic manager.
            LogicManager = Container.GetElement<TLogicManager>(true);
        }
    }
}
