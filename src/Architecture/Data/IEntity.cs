using System;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Runtime instance created from a scheme. It carries both a numeric ID and a GUID, so it can
    /// be matched either way.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Invokes when entity is destroyed.
        /// </summary>
        event Action<IEntity> OnEntityDestroyed;

        /// <summary>
        ///   Id of an entity.
        /// </summary>
        UlongID ID { get; }

        /// <summary>
        /// Instance identity that differs from ID; the entity database generates a new one when it
        /// gets an empty guid string.
        /// </summary>
        System.Guid GUID { get; }

        /// <summary>
        ///  Name of an entity.
        /// </summary>
        string Name { get; }

        /// <summary>
        ///  Destroy an entity.
        /// </summary>
        void Destroy();
    }
}
