/*
 * Declares a scene-level registry of IDetectable objects that is queried by a generic type.
 * Queries can also be narrowed by range around a Transform or a world position.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Detection.Data;
using UnityEngine;

namespace ElleLia.Core.Detection.Logic
{
    /// <summary>
    /// Interface, manager for all detectable elements in scene.
    /// </summary>
    public interface IDetectionSceneManager : ILogicManager<ISceneContainer>
    {
        void AddDetectableElement<T>(IDetectable p_detectable) where T : IDetectable;
        void RemoveDetectableElement<T>(IDetectable p_detectable) where T : IDetectable;
        List<T> GetAllDetectablesOfType<T>() where T : IDetectable;
        /// <summary>
        /// The range overloads differ only in the reference point: a caller Transform or a raw
        /// position.
        /// </summary>
        List<T> GetAllDetectablesOfTypeInRange<T>(Transform p_callerTransform, float p_range) where T : IDetectable;
        List<T> GetAllDetectablesOfTypeInRange<T>(Vector3 p_position, float p_range) where T : IDetectable;
        T GetDetectableOfType<T>(Transform p_transform) where T : IDetectable;
    }
}
