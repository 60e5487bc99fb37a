using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using Sirenix.Utilities;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  Database with predefined types of objects data witch are used to <see cref="IEntity"/> instances.
    /// </summary>
    public interface IEntityDatabase : IDatabase
    {
        /// <summary>
        /// The same elements as the base database, typed as schemes so callers can create entities
        /// without casting.
        /// </summary>
        IReadOnlyCollection<IEntityScheme> Elements { get; }
    }

    /// <summary>
    /// <inheritdoc cref="IEntityDatabase"/>
    /// </summary>
    /// <typeparam name="TScheme">Scheme type of elements in database.</typeparam>
    /// <typeparam name="TEntity">Entity of an scheme.</typeparam>
    public interface IEntityDatabase<out TScheme, out TEntity> : IEntityDatabase, IDatabase
        where TScheme : class, IEntityScheme<TEntity>
        where TEntity : class, IEntity
    {
        /// <summary>
        /// Hides the non-generic Elements with a scheme-typed view. The interface is covariant, so
        /// a database of a derived scheme type can be used as one of a base scheme type.
        /// </summary>
        new IReadOnlyCollection<TScheme> Elements { get; }

        /// <summary>
        ///  Create a new entity instance using creation pool.
        /// </summary>
        /// <param name="p_sceneContainer"></param>
        /// <param name="p_entityID"> Using node from a database.</param>
        /// <param name="p_entityGuid">Ids of the created instances. If guid is empty new unique guid will be generated.</param>
        /// <param name="p_throwError"></param>
        /// <returns></returns>
        TEntity CreateEntityInstance(ISceneContainer p_sceneContainer, UlongID p_entityID, string p_entityGuid = "", bool p_throwError = true);

        /// <summary>
        /// Create a new entity instance using creation pool.
        /// </summary>
        /// <param name="p_sceneContainer"></param>
        /// <param name="p_entityID"> Using node from a database.</param>
        /// <param name="p_entityGuid">Ids of the created instances. If guid is empty new unique guid will be generated.</param>
        /// <param name="p_throwError"></param>
        /// <returns></returns>
        TEntity CreateEntityInstance(ISceneContainer p_sceneContainer, ReferenceID p_entityID, string p_entityGuid = "", bool p_throwError = true);

        /// <summary>
        /// Create a new entity instance using creation pool.
        /// </summary>
        /// <param name="p_sceneContainer"></param>
        /// <param name="p_schemeID"> Using node from a database.</param>
        /// <param name="p_params"></param>
        /// <param name="p_entityGuid">Ids of the created instances. If guid is empty new unique guid will be generated.</param>
        /// <param name="p_throwError"></param>
        /// <returns></returns>
        TEntity CreateEntityInstance(ISceneContainer p_sceneContainer, UintID p_schemeID, uint p_params, string p_entityGuid = "", bool p_throwError = true);
    }
}
