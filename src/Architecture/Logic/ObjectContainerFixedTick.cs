/*
 * Added by ObjectInstaller only when its container has fixed-tick elements. It forwards every
 * Unity FixedUpdate to the container's FixedTick, using the installer fetched once in Awake.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    [RequireComponent(typeof(ObjectInstaller))]
    public class ObjectContainerFixedTick : MonoBehaviour
    {
        private ObjectInstaller _objectInstaller;
        private void Awake()
        {
            _objectInstaller = GetComponent<ObjectInstaller>();
        }

        private void FixedUpdate()
        {
            ((ObjectContainer)_objectInstaller.ObjectContainer).FixedTick();
        }
    }
}
