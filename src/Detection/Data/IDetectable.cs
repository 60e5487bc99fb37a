using UnityEngine;

namespace ElleLia.Core.Detection.Data
{
    /// <summary>
    /// Interface for any object elligible for detection.
    /// </summary>
    public interface IDetectable
    {
        /// <summary>
        /// Range queries use this transform's position.
        /// </summary>
        Transform DetectableTransform { get; }
    }
}
