/*
 * Binds the generic BlockSignalManager to project-scope blockers and the ProjectSignalBus, adding
 * no behaviour beyond passing the bus to the base.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.SignalManager;

namespace ElleLia.Core.Architecture.Data
{
    public sealed class ProjectBlockSignalManager : BlockSignalManager<IProjectSignalBlocker, ProjectSignalBus>,
        IProjectBlockSignalManager
    {
        #region Constructor

        public ProjectBlockSignalManager(ProjectSignalBus p_signalBus) : base(p_signalBus)
        {
        }

        #endregion
    }
}
