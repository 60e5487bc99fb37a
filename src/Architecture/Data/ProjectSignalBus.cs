/*
 * Scope bus for project signals: through its public members the wrapped Zenject SignalBus only
 * takes IProjectSignal types.
 */
using Zenject;
using Debug = UnityEngine.Debug;

namespace ElleLia.Core.Architecture.Data
{
    public class ProjectSignalBus : ScopeSignalBus<IProjectSignal>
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

                Debug.Log($"{typeof(ProjectSignalBus)} is already assigned");
            }
        }

        #endregion

        #region Constructor

        public ProjectSignalBus(SignalBus p_signalBus) : base(p_signalBus)
        {
        }

        #endregion
    }
}
