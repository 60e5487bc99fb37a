using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  Container that is used to store objects witch are in specific scene. 
    /// </summary>
    public interface ISceneContainer : IContainer<IContainerElement<ISceneContainer>>
    {
        /// <summary>
        /// Parent project scope. Scene elements reach project services and databases through it.
        /// </summary>
        IProjectContainer Project { get; }

        /// <summary>
        /// Scene-scoped signals. They live only as long as this scene, unlike the project bus.
        /// </summary>
        SceneSignalBus SceneSignalBus { get; }
        ISceneBlockSignalManager SceneBlockSignalManager { get; }

        /// <summary>
        /// Read-only snapshot of the scene's objects. Add and remove them through the container,
        /// and use OnAddedObject and OnRemovedObject to follow changes.
        /// </summary>
        IReadOnlyList<IObjectContainer> Objects { get; }

        /// <summary>
        /// Scene objects may be added before initialization ends. Check this flag or subscribe to
        /// OnInitialized before using scene-wide state.
        /// </summary>
        bool IsInitialized { get; }
        event Action OnInitialized;
        /// <summary>
        /// Raised when the scene container is torn down. Subscribers should drop any references to
        /// its objects here.
        /// </summary>
        event Action OnDisposed;
        event Action<IObjectContainer> OnAddedObject;
        event Action<IObjectContainer> OnRemovedObject;

        /// <summary>
        /// Resolves a dependency from zenject project context.
        /// </summary>
        /// <typeparam name="T">Type of dependency</typeparam>
        /// <returns>Resolved dependency from zenject container.</returns>
        T ResolveFromZenject<T>();

        /// <summary>
        /// Instantiates a prefab to this container and injects all dependencies using zenject.
        /// </summary>
        /// <param name="p_prefab">Existing prefab</param>
        /// <returns>New created entity.</returns>
        GameObject InstantiatePrefab(UnityEngine.Object p_prefab);

        /// <summary>
        /// Instantiates a prefab to this container and injects all dependencies using zenject.
        /// </summary>
        /// <param name="p_prefab">Existing prefab</param>
        /// <param name="p_parentTransform">Parent transform of the new instantiated game object.</param>
        /// <returns></returns>
        GameObject InstantiatePrefab(UnityEngine.Object p_prefab, Transform p_parentTransform);

        /// <summary>
        /// Instantiates a prefab to this container and injects all dependencies using zenject.
        /// </summary>
        /// <param name="p_prefab">Existing prefab</param>
        /// <param name="p_position">Position of the new instantiated game object.</param>
        /// <param name="p_rotation">Rotation of the new instantiated game object.</param>
        /// <param name="p_parentTransform">Parent transform of the new instantiated game object.</param>
        /// <returns></returns>
        GameObject InstantiatePrefab(UnityEngine.Object p_prefab, Vector3 p_position, Quaternion p_rotation, Transform p_parentTransform);

        /// <summary>
        /// Instantiates a prefab to this container and injects all dependencies using zenject.
        /// </summary>
        /// <param name="p_prefab">Existing prefab</param>
        /// <typeparam name="T">Type of instantiated entity.</typeparam>
        /// <returns>Type entity.</returns>
        T InstantiatePrefabForManager<T>(UnityEngine.Object p_prefab) where T : class, IContainerElement<IObjectContainer>;

        /// <summary>
        /// Instantiates a prefab to this container and injects all dependencies using zenject.
        /// </summary>
        /// <param name="p_prefab">Existing prefab</param>
        /// <param name="p_position">Position of the new instantiated game object.</param>
        /// <param name="p_rotation">Rotation of the new instantiated game object.</param>
        /// <param name="p_parentTransform">Parent transform of the new instantiated game object.</param>
        /// <typeparam name="T">Type of instantiated entity.</typeparam>
        /// <returns>Type entity.</returns>
        T InstantiatePrefabForComponent<T>(UnityEngine.Object p_prefab, Vector3 p_position, Quaternion p_rotation, Transform p_parentTransform) where T : MonoBehaviour;
    }
}
