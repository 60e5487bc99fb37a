/*
 * Holds detectables of one type T behind the untyped IDetectable interface, so the detection
 * manager can keep lists of different types side by side. Add and Remove check at run time that
 * the object is a T and log an error if not. Add also ignores an object that is already present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Detection.Data
{
    public class DetectableList<T> : IDetectableList where T : IDetectable
    {
        private readonly IList<T> _detectables = new List<T>();

        public int Count => _detectables.Count;

        /// <summary>
        /// A cast view of the same list rather than a copy, so it reflects later adds and removes.
        /// </summary>
        public IReadOnlyList<IDetectable> Detectables => (IReadOnlyList<IDetectable>)_detectables;
        
        public void Add(IDetectable p_detectable)
        {
            T t;
            if (p_detectable is T convert)
            {
                t = convert;
            }
            else
            {
                Debug.LogError($"Object of type <b>{p_detectable.GetType()}</b> " +
                               $"does not implement <b>{typeof(T)}</b> interface!");

                return;
            }
            
            // Duplicates are ignored, so adding one object twice leaves a single entry.
            if (_detectables.Contains(t))
            {
                return;
            }
            
            _detectables.Add(t);
        }
        
        public void Remove(IDetectable p_detectable)
        {
            T t;
            if (p_detectable is T convert)
            {
                t = convert;
            }
            else
            {
                Debug.LogError($"Object of type <b>{p_detectable.GetType()}</b> " +
                               $"does not implement <b>{typeof(T)}</b> interface!");
                
                return;
            }
            
            // Removing an object that is not in the list does nothing.
            _detectables.Remove(t);
        }
    }
}
