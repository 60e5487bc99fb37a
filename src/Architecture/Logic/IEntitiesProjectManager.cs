/*
 * Declares a project-level manager for entity databases, their schemes and the entities created
 * from them. It also keeps lookups of created entities, grouped both by database ID and by scheme
 * ID.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Presentation;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>
    /// Project manager interface for managing entities creation and lifetime.
    /// </summary>
    public interface IEntitiesProjectManager : ILogicManager<IProjectContainer>
    {
        /// <summary>
        /// Created entities are indexed twice: by UshortID database and by UintID scheme, matching
        /// the two GetCreatedEntities overloads.
        /// </summary>
        IReadOnlyDictionary<UshortID, List<IEntity>> DatabasesEntitiesLookup { get; }
        IReadOnlyDictionary<UintID, List<IEntity>> SchemesEntitiesLookup { get; }

        /// <summary>
        /// The three type parameters mirror the constraints of IEntityDatabase&lt;TScheme,
        /// TEntity&gt;, so callers get a typed database back.
        /// </summary>
        TDatabase GetEntityDatabase<TDatabase, TScheme, TEntity>(UshortID p_databaseID, bool p_throwError = true)
            where TDatabase : class, IEntityDatabase<TScheme, TEntity>
            where TScheme : class, IEntityScheme<TEntity>
            where TEntity : class, IEntity;

        TScheme GetEntityScheme<TScheme, TEntity>(UintID p_schemeID, bool p_throwError = true)
            where TScheme : class, IEntityScheme<TEntity>
            where TEntity : class, IEntity;

        /// <summary>
        /// Creation takes a UlongID, which is wider than the scheme and database IDs.
        /// </summary>
        TEntity CreateEntity<TEntity>(UlongID p_entityID, string p_guid = "", bool p_throwError = true) where TEntity : class, IEntity;
        TEntity[] GetCreatedEntities<TEntity>(UintID p_schemeID, bool p_throwError = true) where TEntity : class, IEntity;
        TEntity[] GetCreatedEntities<TEntity>(UshortID p_databaseID, bool p_throwError = true) where TEntity : class, IEntity;
    }
}
