/*
 * Scope bus for scene signals: through its public members the wrapped Zenject SignalBus only takes
 * ISceneSignal types.
 */
using Zenject;
using Debug = UnityEngine.Debug;

namespace ElleLia.Core.Architecture.Data
{
    public class SceneSignalBus : ScopeSignalBus<ISceneSignal>
    {
        #region Properties

        /// <summary>
        /// Write-once: assigns the wrapped bus only while none is held. A later assignment is
        /// ignored apart from a log message.
        /// </summary>
        public SignalBus SignalBus
        {
            set
            {
                if (base.SignalBus == null)
                {
                    base.SignalBus = value;
                    return;
                }

                Debug.Log($"{typeof(SceneSignalBus)} is already assigned");
            }
        }

        #endregion

        #region Constructor

        public SceneSignalBus(SignalBus p_signalBus) : base(p_signalBus)
        {
        }

        #endregion
    }
}
