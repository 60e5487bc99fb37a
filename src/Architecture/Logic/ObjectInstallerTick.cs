/*
 * Added by ObjectInstaller only when its container has tick elements. It forwards every Unity
 * Update to the container's Tick, using the installer fetched once in Awake.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    [RequireComponent(typeof(ObjectInstaller))]
    public class ObjectInstallerTick : MonoBehaviour
    {
        private ObjectInstaller _objectInstaller;
        private void Awake()
        {
            _objectInstaller = GetComponent<ObjectInstaller>();
        }

        private void Update()
        {
            ((ObjectContainer)_objectInstaller.ObjectContainer).Tick();
        }
    }
}
