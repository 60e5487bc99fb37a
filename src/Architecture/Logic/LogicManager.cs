/*
 * Base for plain C# logic managers. The constructor stores the container and registers the manager
 * with it, so every subclass is registered before its own constructor body runs.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
    public abstract class LogicManager<TContainer> : ILogicManager<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        public TContainer Container { get; }

        protected LogicManager(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
        }
    }
}
