/*
 * Project-wide time manager that ticks, exposes a ulong tick count, its config and the current
 * mode, and raises OnCustomTick and OnChangeTimeMode. SetTimeMode and SetPreviousTimeMode change
 * the mode directly.
 */
using System;
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;

namespace ElleLia.Core.Time.Logic
{
    public interface ITimeProjectManager : ILogicManager<IProjectContainer>, ITickElement
    {
        event Action OnCustomTick;
        event Action<TimeMode> OnChangeTimeMode;

        ulong CurrentTick { get; }
        TimeProjectConfigSO Config { get; }
        TimeMode CurrentTimeMode { get; }

        void SetTimeMode(TimeMode p_timeMode);
        /// <summary>
        /// TimeTransition is an iterator, so calling it runs none of its body; it has to be started
        /// as a coroutine to take effect.
        /// </summary>
        void SetPreviousTimeMode();
        /// <summary>
        /// Coroutine that moves gradually to the target mode over the given duration.
        /// </summary>
        IEnumerator TimeTransition(TimeMode p_targetTimeMode, float p_duration);
    }
}
