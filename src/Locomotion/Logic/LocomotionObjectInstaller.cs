using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Locomotion.Logic
{
    /// <summary>
    /// Creates the locomotion manager for this object; the object also needs an
    /// AnimatorObjectInstaller, whose manager the locomotion drives.
    /// </summary>
    public class LocomotionObjectInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new DefaultLocomotionObjectManager(Container);
        }
    }
}
