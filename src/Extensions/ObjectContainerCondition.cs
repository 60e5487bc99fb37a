/*
 * Run resolves the target's container, then its manager, and returns false if either is missing.
 * Otherwise it returns what Result decides, which subclasses override. Both caches are keyed by
 * the target GameObject and are never cleared, so they grow with each distinct target.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace ElleLia.Core.Extensions
{
    /// <summary>
    /// Base for visual-scripting conditions that need an object's container and one of its
    /// elements; both are cached per target object so later runs skip the lookup.
    /// </summary>
    public class ObjectContainerCondition<TContainerManager> : Condition where TContainerManager : class, IContainerElement<IObjectContainer>
    {
        [SerializeField] protected PropertyGetGameObject _character = GetGameObjectSelf.Create();

        protected Dictionary<GameObject, IObjectContainer> _cacheContainer = new Dictionary<GameObject, IObjectContainer>(32);
        protected Dictionary<GameObject, TContainerManager> _cacheManager = new Dictionary<GameObject, TContainerManager>(32);

        protected override bool Run(Args p_args)
        {
            // The short-circuit makes sure the container is cached before the manager lookup reads
            // it.
            if (!TryGetCachedContainer(p_args, out var container) || !TryGetCachedManager(p_args, out var manager)) return false;

            return Result(p_args, container, manager);
        }

        /// <summary>
        /// The base returns true, so the condition passes whenever both the container and the
        /// manager are found.
        /// </summary>
        protected virtual bool Result(Args p_args, IObjectContainer p_container, TContainerManager p_manager) => true;


        private bool TryGetCachedContainer(Args p_args, out IObjectContainer p_container)
        {
            var target = _character.Get(p_args);
            // A cached null entry is ignored and resolved again.
            if (target != null && _cacheContainer.TryGetValue(target, out p_container) && p_container != null) return true;

            p_container = _character.GetContainer(p_args);

            if (p_container != null)
            {
                _cacheContainer[target] = p_container;
                return true;
            }

            return false;
        }

        private bool TryGetCachedManager(Args p_args, out TContainerManager p_manager)
        {
            var target = _character.Get(p_args);
            if (_cacheManager.TryGetValue(target, out p_manager) && p_manager != null) return true;

            // Indexes the container cache directly, so this is only valid after
            // TryGetCachedContainer succeeded for the same target.
            p_manager = _cacheContainer[target].GetElement<TContainerManager>(false);
            // A missing manager is not cached, so the next Run looks it up again.
            if (p_manager != null)
            {
                _cacheManager[target] = p_manager;
                return true;
            }

            return false;
        }
    }
}
