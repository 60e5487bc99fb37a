/*
 * Base for containers driven by Zenject's lifecycle interfaces. Each added element is sorted into
 * role sets according to which element interfaces it implements. Initialize, Tick, LateTick,
 * FixedTick and Dispose then fan out to those sets. Initialize runs once and raises
 * OnInitializedElement, and the ticks do nothing before that or while _paused is true. Dispose
 * calls each dispose element only after initialization and then clears the flag. Elements added
 * after Initialize are not initialized by this container.
 */
using System;
using System.Collections.Generic;
using ElleLia.Helpers;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    public abstract class DefaultContainer<TContainerElement> : IContainer<TContainerElement>,
        IInitializable, ITickable, ILateTickable, IFixedTickable, IDisposable
        where TContainerElement : class, IContainerElement
    {
        IReadOnlyCollection<IContainerElement> IContainer.Elements => ElementsSet;

        public event Action OnInitializedElement;

        public bool HasTicksElements => TickElementsList.Count > 0;
        public bool HasLateTicksElements => LateTickElementsList.Count > 0;
        public bool HasFixedTicksElements => FixedTickElementsList.Count > 0;
        public bool IsInitialized => _isInitialized;

        /// <summary>
        /// ElementsSet is the master set; the role sets hold the same objects seen through each
        /// interface, and AddElement and RemoveElement keep them in step.
        /// </summary>
        protected HashSet<TContainerElement> ElementsSet;
        protected HashSet<IInitializeElement> InitElementsList;
        protected HashSet<IDisposeElement> DisposeElementsList;
        protected HashSet<ITickElement> TickElementsList;
        protected HashSet<ILateTickElement> LateTickElementsList;
        protected HashSet<IFixedTickElement> FixedTickElementsList;

        protected bool _isInitialized;
        protected bool _paused;


        protected DefaultContainer()
        {
            ElementsSet = new HashSet<TContainerElement>();
            InitElementsList = new HashSet<IInitializeElement>();
            DisposeElementsList = new HashSet<IDisposeElement>();
            TickElementsList = new HashSet<ITickElement>();
            LateTickElementsList = new HashSet<ILateTickElement>();
            FixedTickElementsList = new HashSet<IFixedTickElement>();

            _isInitialized = false;
        }

        /// <summary>
        /// Duplicates are refused with a log and a false result. An element that implements several
        /// interfaces lands in each matching set, so one implementing ITickElement and
        /// IDisposeElement is both ticked and disposed.
        /// </summary>
        public virtual bool AddElement(TContainerElement p_element)
        {
            if(ElementsSet.Contains(p_element))
            {
                Debug.Log($"Trying to add another element of type {p_element}");
                return false;
            }

            ElementsSet.Add(p_element);

            if(p_element is IInitializeElement initComponent)
            {
                InitElementsList.Add(initComponent);
            }

            if (p_element is IDisposeElement disposeComponent)
            {
                DisposeElementsList.Add(disposeComponent);
            }

            if(p_element is ITickElement tickElement)
            {
                TickElementsList.Add(tickElement);
            }

            if (p_element is ILateTickElement lateTickElement)
            {
                LateTickElementsList.Add(lateTickElement);
            }

            if (p_element is IFixedTickElement fixedTickElement)
            {
                FixedTickElementsList.Add(fixedTickElement);
            }

            return true;
        }

        /// <summary>
        /// Returns false for an element that was never added; otherwise removes it from every set
        /// it was placed in.
        /// </summary>
        public virtual bool RemoveElement(TContainerElement p_element)
        {
            if (!ElementsSet.Contains(p_element))
            {
                return false;
            }

            ElementsSet.Remove(p_element);
            
            if(p_element is IInitializeElement initElement)
            {
                InitElementsList.Remove(initElement);
            }

            if (p_element is IDisposeElement disposeElement)
            {
                DisposeElementsList.Remove(disposeElement);
            }

            if (p_element is ITickElement tickElement)
            {
                TickElementsList.Remove(tickElement);
            }

            if (p_element is ILateTickElement lateTickElement)
            {
                LateTickElementsList.Remove(lateTickElement);
            }

            if (p_element is IFixedTickElement fixedTickElement)
            {
                FixedTickElementsList.Remove(fixedTickElement);
            }

            return true;
        }

        /// <summary>
        /// Delegates the typed lookup to ValueGetter over the master set and passes p_throwError
        /// through.
        /// </summary>
        public TElement GetElement<TElement>(bool p_throwError = true) where TElement : class, TContainerElement
        {
            return ValueGetter.GetItem<TElement>(ElementsSet, p_throwError);
        }

        public TElement[] GetElements<TElement>(bool p_throwError = true) where TElement : class, TContainerElement
        {
            return ValueGetter.GetItems<TElement>(ElementsSet, p_throwError);
        }

        /// <summary>
        /// A second call returns at once, so elements are initialized only once per initialize and
        /// dispose cycle.
        /// </summary>
        public virtual void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            // The flag is set only after this loop, so IsInitialized is still false during the
            // InitializeElement calls and ticks are still skipped.
            InitializeElements();

            _isInitialized = true;
            OnInitializedElement?.Invoke();
        }


        public virtual void Tick()
        {
            if (!_isInitialized || _paused)
            {
                return;
            }

            // Calls follow HashSet enumeration order, which is not guaranteed to be insertion
            // order. Adding or removing an element inside a TickElement call changes the set
            // mid-loop, which throws InvalidOperationException.
            foreach (ITickElement tickElement in TickElementsList)
            {
                tickElement.TickElement();
            }
        }

        public virtual void LateTick()
        {
            if (!_isInitialized || _paused)
            {
                return;
            }

            foreach (ILateTickElement tickElement in LateTickElementsList)
            {
                tickElement.LateTickElement();
            }
        }

        public virtual void FixedTick()
        {
            if (!_isInitialized || _paused)
            {
                return;
            }

            foreach (IFixedTickElement tickElement in FixedTickElementsList)
            {
                tickElement.FixedTickElement();
            }
        }

        /// <summary>
        /// Elements are disposed but stay registered, so a later Initialize calls their
        /// InitializeElement again.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeElements();
        }

        protected void InitializeElements()
        {
            foreach (IInitializeElement initElement in InitElementsList)
            {
                initElement.InitializeElement();
            }
        }

        protected void DisposeElements()
        {
            // Skipped when the container was never initialized, so a second Dispose, or one before
            // Initialize, calls no DisposeElement.
            if (!_isInitialized)
            {
                return;
            }

            foreach (IDisposeElement disposeElement in DisposeElementsList)
            {
                disposeElement.DisposeElement();
            }

            _isInitialized = false;
        }
    }
}
