/*
 * Extends factory parameters with a Unity GameObject reference.
 */
using UnityEngine;

namespace ElleLia.Core.Factories.Data
{
    public interface IPrefabFactoryParameters : IFactoryParameters
    {
        GameObject Object { get; }
    }
}
