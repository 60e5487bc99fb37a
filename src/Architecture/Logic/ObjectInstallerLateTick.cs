/*
 * Added by ObjectInstaller only when its container has late-tick elements. It forwards every Unity
 * LateUpdate to the container's LateTick, using the installer fetched once in Awake.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    [RequireComponent(typeof(ObjectInstaller))]
    public class ObjectInstallerLateTick : MonoBehaviour
    {
        private ObjectInstaller _objectInstaller;
        private void Awake()
        {
            _objectInstaller = GetComponent<ObjectInstaller>();
        }

        private void LateUpdate()
        {
            ((ObjectContainer)_objectInstaller.ObjectContainer).LateTick();
        }
    }
}
