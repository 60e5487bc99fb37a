/*
 * Base for per-object installer components; ObjectInstaller sets Container before it calls
 * Install, so Install can use it.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    public abstract class ObjectContainerInstaller : MonoBehaviour
    {
        public ObjectContainer Container { get; set; }
        
        public abstract void Install();
    }
}
