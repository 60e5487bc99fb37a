/*
 * Container contracts. A container exposes its elements read-only, and an element names the
 * container type it belongs to. A typed container finds one or all elements of a type, with a
 * p_throwError flag, and adds or removes elements with a bool result.
 */
using System.Collections.Generic;

namespace ElleLia.Core.Architecture.Data
{
    
    public interface IContainer
    {
        IReadOnlyCollection<IContainerElement> Elements { get; }
    }

    
    
    public interface IContainerElement<out TContainer> : IContainerElement where TContainer : class, IContainer
    {
        TContainer Container { get; }
    }

    public interface IContainer<in TContainerElement> : IContainer where TContainerElement : class, IContainerElement
    {
        E GetElement<E>(bool p_throwError = true) where E : class, TContainerElement;
        E[] GetElements<E>(bool p_throwError = true) where E : class, TContainerElement;
        bool AddElement(TContainerElement p_element);
        bool RemoveElement(TContainerElement p_element);
    }
}
