using System;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///   Represents a scheme of entity that is used to create entity instances.
    /// </summary>
    public interface IEntityScheme : IDatabaseElement
    {
        /// <summary>
        /// Invokes for every created entity.
        /// </summary>
        event Action<IEntity> OnEntityCreated;
    }

    /// <summary>
    /// <inheritdoc cref="IEntityScheme"/>
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public interface IEntityScheme<out TEntity> : IEntityScheme where TEntity : class, IEntity
    {
        /// <summary>
        /// Creates one entity in the given scene, and OnEntityCreated is raised for every instance.
        /// An empty guid means a new GUID is generated.
        /// </summary>
        TEntity CreateEntityInstance(ISceneContainer p_sceneContainer, uint p_params, string p_guid = "", bool p_throwError = true);
    }
}
