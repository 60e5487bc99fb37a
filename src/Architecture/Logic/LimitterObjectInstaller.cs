/*
 * Installer step that creates a LimitterObjectManager for the object container it was handed and
 * keeps it in Manager.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    public class LimitterObjectInstaller : ObjectContainerInstaller
    {
        public LimitterObjectManager Manager {get; set;}

        public override void Install()
        {
            Manager = new LimitterObjectManager(Container);
        }
    }
}
