/*
 * MonoBehaviour presentation base that Zenject fills in by injection. Construct stores the
 * container, registers this component as an element, and then fetches the container's
 * TLogicManager. The logic manager must already be registered when injection happens, otherwise
 * Construct throws.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Presentation
{
    public class PresentationMonoManager<TContainer, TLogicManager> : MonoBehaviour, IContainerElement<TContainer>
        where TContainer : class, IContainer<IContainerElement<TContainer>>
        where TLogicManager : class, ILogicManager<TContainer>
    {
        public TContainer Container { get; private set; }
        public TLogicManager LogicManager { get; private set; }
        
        [Inject]
        public void Construct(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
            LogicManager = Container.GetElement<TLogicManager>(true);
            // Null means the container holds no TLogicManager yet, for example when this component
            // is injected before its logic manager is created.
            if (LogicManager == null)
            {
                throw new NullReferenceException($"{typeof(TLogicManager)} is not inside a container: {typeof(TContainer)} " +
                                                 $"or the installation order is wrong!");
            }
        }
    }
}
