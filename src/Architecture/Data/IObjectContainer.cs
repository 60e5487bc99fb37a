using System;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  GameObject container that is used to store and manage elements related to the object.
    ///  Is controlled by the scene container witch is used to store all objects in the scene.
    /// </summary>
    public interface IObjectContainer : IContainer<IContainerElement<IObjectContainer>>
    {
        /// <summary>
        /// Reference to the scene container.
        /// </summary>
        ISceneContainer Scene { get; }

        /// <summary>
        ///  Absolute unique Guid of object container. Does not change after object construction.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        ///  Define if the game object is active.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        ///  Define if the game object is player (Main entity witch is controlled by the user).
        /// </summary>
        bool IsPlayer { get; }

        /// <summary>
        ///  Unity Game object witch this container is attached to.
        /// </summary>
        GameObject GameObject { get; }

        /// <summary>
        /// Gender comes from UnityEngine.Analytics, which is the only reason that namespace is
        /// imported.
        /// </summary>
        Gender Gender { get; }

        /// <summary>
        ///  Enables the object (not the game object) and all elements inside. Without activating the object in <see cref="ILimitterObjectManager"/>.
        /// </summary>
        void Enable();

        /// <summary>
        ///  Disables the object (not the game object) and all elements inside. Without deactivating the object in <see cref="ILimitterObjectManager"/>.
        /// </summary>
        void Disable();
    }
}
