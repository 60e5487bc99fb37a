/*
 * Defines a minimal entity type, its scheme and its database, then checks that the entities
 * manager creates, tracks and drops those entities. Creation goes from an entity id to the
 * database's scheme lookup and then to the scheme, which builds the Crop and raises
 * OnEntityCreated. Destroy raises OnEntityDestroyed, and after that the manager no longer lists
 * the crop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Example;
using Sirenix.OdinInspector;
using UnityEngine;
using Xunit;

namespace ElleLia.Core.Tests.Architecture
{
    /// <summary>A game entity: its scheme makes it, and it raises its own destruction.</summary>
    public sealed class Crop : IEntity
    {
        public event Action<IEntity> OnEntityDestroyed;
        public UlongID ID { get; set; }
        public Guid GUID { get; set; }
        public string Name => "Crop";
        public ISceneContainer Scene { get; set; }
        public void Destroy() => OnEntityDestroyed?.Invoke(this);
    }

    public sealed class CropScheme : DatabaseElementSO, IEntityScheme<Crop>
    {
        /// <summary>
        /// Every crop this scheme made, passed to GetNewGuid when a new crop gets its Guid.
        /// </summary>
        private readonly List<IEntity> _created = new List<IEntity>();

        public event Action<IEntity> OnEntityCreated;
        public override string ElementName => name;

        public Crop CreateEntityInstance(ISceneContainer p_sceneContainer, uint p_params, string p_guid = "", bool p_throwError = true)
        {
            // The crop's id joins the scheme's own element id with the per-entity parameter.
            var crop = new Crop
            {
                ID = new UlongID(ElementID.Value, p_params), GUID = EntitiesUtils.GetNewGuid(_created, p_params, p_guid),
                Scene = p_sceneContainer
            };
            _created.Add(crop);
            OnEntityCreated?.Invoke(crop);
            return crop;
        }
    }

    public sealed class CropsDatabase : DatabaseSO<CropScheme>, IEntityDatabase<CropScheme, Crop>
    {
        public override CropScheme[] Elements { get; set; }
        IReadOnlyCollection<CropScheme> IEntityDatabase<CropScheme, Crop>.Elements => Elements;
        IReadOnlyCollection<IEntityScheme> IEntityDatabase.Elements => Elements;

        /// <summary>
        /// The low 32 bits of the entity id become the scheme's parameter.
        /// </summary>
        public Crop CreateEntityInstance(ISceneContainer p_sceneContainer, UlongID p_entityID, string p_entityGuid = "", bool p_throwError = true) =>
            CreateEntityInstance(p_sceneContainer, p_entityID.GetUintID(), p_entityID.Uint2, p_entityGuid, p_throwError);

        public Crop CreateEntityInstance(ISceneContainer p_sceneContainer, ReferenceID p_entityID, string p_entityGuid = "", bool p_throwError = true) =>
            CreateEntityInstance(p_sceneContainer, new UlongID(p_entityID), p_entityGuid, p_throwError);

        /// <summary>
        /// Every overload ends here. The scheme is looked up by id and builds the crop;
        /// p_throwError goes to both the lookup and the scheme.
        /// </summary>
        public Crop CreateEntityInstance(ISceneContainer p_sceneContainer, UintID p_schemeID, uint p_params, string p_entityGuid = "", bool p_throwError = true) =>
            GetElementByID(p_schemeID, p_throwError).CreateEntityInstance(p_sceneContainer, p_params, p_entityGuid, p_throwError);
    }

    public class EntitiesTests
    {
        [Fact]
        public void ManagerTracksEntitiesThatSchemesCreate()
        {
            // Adds the crops database to the first project installer before the game starts, so
            // the manager can see it.
            using var game = Game.Start(g =>
            {
                var scheme = ScriptableObject.CreateInstance<CropScheme>();
                scheme.ElementID = new UintID(0x00120034);
                var crops = ScriptableObject.CreateInstance<CropsDatabase>();
                crops.DatabaseID = new UshortID(0x0012);
                crops.Elements = new[] {scheme};
                var installer = (ContainerProjectInstallerSO) g.ProjectInstallers[0];
                // Append gives a new array, which is then assigned back to the installer.
                installer.Databases = installer.Databases.Append(crops).ToArray();
            });
            var entities = game.Project.GetElement<IEntitiesProjectManager>();

            var crop = entities.CreateEntity<Crop>(new UlongID(0x00120034, 7));
            var inScheme = entities.GetCreatedEntities<Crop>(new UintID(0x00120034));
            var inDatabase = entities.GetCreatedEntities<Crop>(new UshortID(0x0012));
            // Destroying the crop removes it from the manager's lists, as the empty result below
            // shows.
            crop.Destroy();

            Assert.Same(game.Scene, crop.Scene);
            Assert.Equal(new[] {crop}, inScheme);
            Assert.Equal(new[] {crop}, inDatabase);
            // With false, an unknown scheme or database gives an empty list; with the default, an
            // unknown scheme throws KeyNotFoundException.
            Assert.Empty(entities.GetCreatedEntities<Crop>(new UintID(0x00120034), false));
            Assert.Empty(entities.GetCreatedEntities<Crop>(new UintID(0x00990000), false));
            Assert.Empty(entities.GetCreatedEntities<Crop>(new UshortID(0x0099), false));
            Assert.Throws<KeyNotFoundException>(() => entities.GetCreatedEntities<Crop>(new UintID(0x00990000)));
            // Creation with false gives null both for a missing scheme in a known database and for
            // an unknown database.
            Assert.Null(entities.CreateEntity<Crop>(new UlongID(0x00120099, 1), "", false));
            Assert.Null(entities.CreateEntity<Crop>(new UlongID(0x00990000, 1), "", false));
        }
    }
}
