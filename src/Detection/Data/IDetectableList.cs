using System.Collections.Generic;

namespace ElleLia.Core.Detection.Data
{
    /// <summary>
    /// Stores detectables of one kind. The manager keeps one list per type.
    /// </summary>
    public interface IDetectableList
    {
        /// <summary>
        /// Returns all of detectables in list.
        /// </summary>
        IReadOnlyList<IDetectable> Detectables { get; }
    
        /// <summary>
        /// Add new detectable to the scene.
        /// </summary>
        /// <param name="p_detectable">Detectable element.</param>
        void Add(IDetectable p_detectable);
    
        /// <summary>
        /// Remove detectable from the scene.
        /// </summary>
        /// <param name="p_detectable">Detectable element.</param>
        void Remove(IDetectable p_detectable);

        /// <summary>
        /// Returns count of all detectables in list.
        /// </summary>
        public int Count { get; }
    }
}
