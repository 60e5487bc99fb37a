/*
 * Binds the generic BlockSignalManager to scene-scope blockers and the SceneSignalBus, adding
 * nothing beyond the constructor.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.SignalManager;

namespace ElleLia.Core.Architecture.Data
{
    public sealed class SceneBlockSignalManager : BlockSignalManager<ISceneSignalBlocker, SceneSignalBus>,
        ISceneBlockSignalManager
    {
        #region Constructor

        public SceneBlockSignalManager(SceneSignalBus p_signalBus) : base(p_signalBus)
        {
        }

        #endregion
    }
}
