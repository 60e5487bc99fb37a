using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Identification.Logic
{
    /// <summary>
    /// Manager for managing guids in the scene scope.
    /// </summary>
    public interface IGuidSceneManager : ILogicManager<ISceneContainer>, IInitializeElement, IDisposeElement
    {
        /// <summary>
        /// Adds guid to the manager.
        /// </summary>
        /// <param name="p_guid"></param>
        /// <param name="p_container"></param>
        /// <returns></returns>
        bool Add(Guid p_guid, IObjectContainer p_container);
        
        /// <summary>
        /// Removes guid from the manager.
        /// </summary>
        /// <param name="p_guid"></param>
        /// <returns></returns>
        bool Remove(Guid p_guid);
        
        /// <summary>
        /// Resolves guid to the container.
        /// </summary>
        /// <param name="p_guid"></param>
        /// <returns></returns>
        IObjectContainer ResolveGuid(Guid p_guid);
        
        /// <summary>
        /// Resolves guid to the container.
        /// </summary>
        /// <param name="p_guid"></param>
        /// <returns></returns>
        IObjectContainer ResolveGuid(string p_guid);

        /// <summary>
        /// Subscribes to the guid resolution.
        /// </summary>
        /// <param name="p_guid"></param>
        /// <param name="p_callback"></param>
        /// <param name="p_singleShot"></param>
        void SubscribeGuid(Guid p_guid, Action<IObjectContainer> p_callback, bool p_singleShot = false);
    }
}
