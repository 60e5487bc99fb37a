using System;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Interface about initialized methods in project context.
    /// </summary>
    public interface IProjectContainer : IContainer<IContainerElement<IProjectContainer>>
    {
        /// <summary>
        /// Injected zenject project context <see cref="DiContainer"/>.
        /// </summary>
        DiContainer ZenjectContainer { get; }

        /// <summary>
        /// Project Signal bus.
        /// </summary>
        ProjectSignalBus ProjectSignalBus { get; }

        /// <summary>
        /// Settable so the player object can be assigned at runtime. Listen to OnSetPlayer rather
        /// than reading it early, since it may not be set yet.
        /// </summary>
        IObjectContainer Player { get; set; }

        /// <summary>
        /// Project-wide signal blocking, kept separate from the per-scene manager.
        /// </summary>
        IProjectBlockSignalManager ProjectBlockSignalManager { get; }

        /// <summary>
        ///  Container with all databases.
        /// </summary>
        IDatabasesContainer Databases { get; }

        event Action OnSetPlayer;
        /// <summary>
        /// Passing true pauses ticking of the container's elements; passing false resumes it.
        /// </summary>
        void ToggleTickPause(bool p_mode);
    }
}
