/*
 * Tracks which entities currently exist, with one list per entity database and one per entity
 * scheme, and offers typed lookups of databases, schemes and created entities. The constructor
 * registers an empty list for every database and every non-null scheme, and subscribes to each
 * scheme's creation event. A created entity goes into both of its lists and its destroy event is
 * subscribed; on destruction it is removed from both and unsubscribed. IDs nest: an entity ID's
 * Uint1 part is its scheme ID, its Uint2 part carries creation parameters, and a scheme ID's
 * Ushort1 part is its database ID.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Helpers;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    public class EntitiesProjectManager : LogicManager<IProjectContainer>, IEntitiesProjectManager
    {
        private readonly EntitiesConfigSO _config;
        private readonly IEntityDatabase[] _entityDatabases;
        /// <summary>
        /// Filled with an empty list per database in the constructor, so the handlers can index
        /// directly; an entity whose database was never registered throws KeyNotFoundException
        /// there.
        /// </summary>
        private readonly Dictionary<UshortID, List<IEntity>> _databasesEntitiesLookup;
        /// <summary>
        /// One list per registered scheme ID, created up front for the same reason as the database
        /// lookup.
        /// </summary>
        private readonly Dictionary<UintID, List<IEntity>> _schemesEntitiesLookup;

        /// <summary>
        /// The values are the live lists, so callers see entities added and removed after they read
        /// them.
        /// </summary>
        public IReadOnlyDictionary<UshortID, List<IEntity>> DatabasesEntitiesLookup => _databasesEntitiesLookup;
        public IReadOnlyDictionary<UintID, List<IEntity>> SchemesEntitiesLookup => _schemesEntitiesLookup;
        
        public EntitiesProjectManager(IProjectContainer p_container, EntitiesConfigSO p_config) : base(p_container)
        {
            _config = p_config;
            _entityDatabases = p_container.Databases.GetDatabasesOfType<IEntityDatabase>(false);
            _databasesEntitiesLookup = new Dictionary<UshortID, List<IEntity>>();
            _schemesEntitiesLookup = new Dictionary<UintID, List<IEntity>>();
            
            for(var i = 0; i < _entityDatabases.Length; i++)
            {
                // Dictionary.Add throws ArgumentException if two entity databases share an ID.
                _databasesEntitiesLookup.Add(_entityDatabases[i].DatabaseID, new List<IEntity>());
                foreach (var scheme in _entityDatabases[i].Elements)
                {
                    // A null slot is logged and skipped, so no list and no subscription exist for
                    // it.
                    if (scheme == null)
                    {
                        Debug.LogError($"Null entitty scheme in {_entityDatabases[i].DatabaseID} database!");
                        continue;
                    }
                    // Throws ArgumentException if two schemes, even in different databases, share
                    // an element ID.
                    _schemesEntitiesLookup.Add(scheme.ElementID, new List<IEntity>());
                    // Every entity this scheme creates now reaches EntityCreatedHandler, which is
                    // how the lookups learn about it.
                    scheme.OnEntityCreated += EntityCreatedHandler;
                }
            }
        }

        /// <summary>
        /// Both keys are derived from the entity's own ID: the scheme key from its Uint1 part and
        /// the database key from that scheme ID's Ushort1 part.
        /// </summary>
        private void EntityCreatedHandler(IEntity p_entity) 
        {
            var schemeID = new UintID(p_entity.ID.Uint1);
            var databaseID = new UshortID(schemeID.Ushort1);
            _databasesEntitiesLookup[databaseID].Add(p_entity);
            _schemesEntitiesLookup[schemeID].Add(p_entity);
            // Paired with the unsubscribe in EntityDestroyedHandler, so each entity is tracked
            // from its creation until its destroy event.
            p_entity.OnEntityDestroyed += EntityDestroyedHandler;
        }
        
        private void EntityDestroyedHandler(IEntity p_entity)
        {
            var schemeID = new UintID(p_entity.ID.Uint1);
            var databaseID = new UshortID(schemeID.Ushort1);
            // List.Remove drops the first matching entry and does nothing if the entity is absent.
            _databasesEntitiesLookup[databaseID].Remove(p_entity);
            _schemesEntitiesLookup[schemeID].Remove(p_entity);
            p_entity.OnEntityDestroyed -= EntityDestroyedHandler;
        }

        /// <summary>
        /// Linear search in which the first database with a matching ID is cast with as, so a
        /// database of another type returns null even when p_throwError is set. With no match it
        /// throws if p_throwError is set and returns null otherwise.
        /// </summary>
        public TDatabase GetEntityDatabase<TDatabase, TScheme, TEntity>(UshortID p_databaseID, bool p_throwError = true)
            where TDatabase : class, IEntityDatabase<TScheme, TEntity>
            where TScheme : class, IEntityScheme<TEntity>
            where TEntity : class, IEntity
        {
            for (var i = 0; i < _entityDatabases.Length; i++)
            {
                if(_entityDatabases[i].DatabaseID == p_databaseID) return _entityDatabases[i] as TDatabase;
            }
            if(p_throwError) throw new NullReferenceException($"There is no database with given ID: \"{p_databaseID}\"");
            return default;
        }

        public TScheme GetEntityScheme<TScheme, TEntity>(UintID p_schemeID, bool p_throwError = true) 
            where TScheme : class, IEntityScheme<TEntity>
            where TEntity : class, IEntity
        {
            // The database id is taken from the scheme id. A missing database, or one of another
            // type, gives no schemes, so the lookup below misses.
            var schemes = GetEntityDatabase<IEntityDatabase<TScheme, TEntity>, TScheme, TEntity>(p_schemeID.GetUshortID(), p_throwError)?.Elements ?? Array.Empty<TScheme>();
            // Linear scan of the database's schemes by element ID, returning the first match.
            foreach (var scheme in schemes)
            {
                if(scheme.ElementID == p_schemeID) return scheme;
            }
            if(p_throwError) throw new NullReferenceException($"There is no scheme with given ID: \"{p_schemeID}\"");
            return default;
        }

        public TEntity CreateEntity<TEntity>(UlongID p_entityID, string p_guid = "", bool p_throwError = true)
            where TEntity : class, IEntity 
        {
            // The entity ID selects the scheme through its Uint1 part, and its Uint2 part comes
            // back as the parameters for the new instance.
            var scheme = GetSchemeFromEntityID<TEntity>(p_entityID, p_throwError, out var parameters);
            // Only reachable with p_throwError false, because a missing scheme throws earlier
            // otherwise.
            if (scheme == null) return default;
            // The instance is created in the scene of the container's Player, with p_guid passed
            // on unchanged.
            return scheme.CreateEntityInstance(Container.Player.Scene, parameters, p_guid, p_throwError);
        }

        public void DestroyEntity(UlongID p_entityID, string p_guid)
        {
        }

        public TEntity[] GetCreatedEntities<TEntity>(UintID p_schemeID, bool p_throwError = true) 
            where TEntity : class, IEntity
        {
            // An unknown scheme id throws KeyNotFoundException only when p_throwError is set.
            if (!p_throwError && !_schemesEntitiesLookup.ContainsKey(p_schemeID)) return new TEntity[0];
            return _schemesEntitiesLookup[p_schemeID].GetItems<TEntity>(p_throwError);
        }
        public TEntity[] GetCreatedEntities<TEntity>(UshortID p_databaseID, bool p_throwError = true)
            where TEntity : class, IEntity
        {
            // Follows the same rules as the scheme overload, keyed by database ID instead.
            if (!p_throwError && !_databasesEntitiesLookup.ContainsKey(p_databaseID)) return new TEntity[0];
            return _databasesEntitiesLookup[p_databaseID].GetItems<TEntity>(p_throwError);
        }
        
        /// <summary>
        /// Looks up the scheme for an entity ID and outputs the ID's Uint2 part as parameters; the
        /// out value is set even when the scheme is null.
        /// </summary>
        private IEntityScheme<TEntity> GetSchemeFromEntityID<TEntity>(UlongID p_entityID, bool p_throwError, out uint entityParams)
            where TEntity : class, IEntity 
        {
            var schemeID = p_entityID.GetUintID();
            var scheme = GetEntityScheme<IEntityScheme<TEntity>, TEntity>(schemeID, p_throwError);
            if (scheme == null && p_throwError)
                throw new NullReferenceException($"Entity Scheme could not be found! Scheme ID: \"{schemeID}\"");
            
            entityParams = p_entityID.Uint2;
            return scheme;
        }
    }
}
