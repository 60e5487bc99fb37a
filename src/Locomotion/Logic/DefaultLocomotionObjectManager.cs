using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Locomotion.Logic
{
    /// <summary>
    /// The plainest locomotion manager: the base's animator floats and set clips, with the base's
    /// state (neither grounded nor moving).
    /// </summary>
    public class DefaultLocomotionObjectManager : LocomotionObjectManager
    {
        public DefaultLocomotionObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }
    }
}
