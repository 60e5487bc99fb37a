/*
 * MonoBehaviour counterpart of the logic manager base. Zenject calls Construct on injection, which
 * stores the container and registers the component with it; until then Container is null.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
    public abstract class LogicMonoManager<TContainer> : MonoBehaviour, ILogicManager<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        public TContainer Container { get; set; }

        [Inject]
        public void Construct(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
        }
    }
}
