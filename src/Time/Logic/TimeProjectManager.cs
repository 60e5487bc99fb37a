/*
 * Owns the global time state: the current and previous time mode, Unity's timeScale, and a
 * fixed-interval tick counter. SetTimeMode and SetPreviousTimeMode look up a mode's scale in the
 * config table, write it to Time.timeScale and raise OnChangeTimeMode. TickElement turns scaled
 * frame time into numbered ticks. TimeTransition is a coroutine that eases timeScale toward
 * another mode's scale without changing the mode.
 */
using System;
using System.Collections;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;
using UnityEngine;

namespace ElleLia.Core.Time.Logic
{
    [Serializable]
    public class TimeProjectManager : LogicManager<IProjectContainer>, ITimeProjectManager
    {
        public TimeMode CurrentTimeMode { get; private set; } = TimeMode.Normal;
        public TimeMode PreviousTimeMode { get; private set; }
        
        public event Action OnCustomTick;
        public event Action<TimeMode> OnChangeTimeMode;

        public TimeProjectConfigSO Config { get; }

        /// <summary>
        /// Leftover time below one interval, carried between frames so no fraction is lost.
        /// </summary>
        float _customTickTimer;
        ulong _currentTick;

        float _timeBetweenTicks => Config.TimeBetweenTicks;

        public ulong CurrentTick => _currentTick;

        readonly TimeConfiguration[] _timeConfigurations;

        public TimeProjectManager(TimeProjectConfigSO p_config, IProjectContainer p_projectContainer) : base(p_projectContainer)
        {
            Config = p_config;
            _timeConfigurations = p_config.TimeConfigurations;
            // No one can have subscribed yet, so this call only sets the global timeScale; it also
            // leaves PreviousTimeMode at Normal.
            SetTimeMode(TimeMode.Normal);
        }
        
        public void TickElement()
        {
            if(_timeBetweenTicks <= 0)
                return;
            // Scaled delta time, so ticks slow with the time scale and stop entirely in Pause,
            // whose scale is 0.
            _customTickTimer += UnityEngine.Time.deltaTime;
            // A long frame can fire several ticks: with an interval of 0.5, a carried 0.2 and a
            // delta of 1.1, the timer reaches 1.3, fires two ticks and keeps 0.3.
            while (_customTickTimer >= _timeBetweenTicks)
            {
                _customTickTimer -= _timeBetweenTicks;
                _currentTick++;
                OnCustomTick?.Invoke();
            }
        }

        public void SetTimeMode(TimeMode p_timeMode)
        {
            PreviousTimeMode = CurrentTimeMode; 
            CurrentTimeMode = p_timeMode;
            // A mode with no configuration throws here, because First finds no match.
            UnityEngine.Time.timeScale = _timeConfigurations.First(x => x.TimeMode == p_timeMode).Scale;
            OnChangeTimeMode?.Invoke(p_timeMode);
        }
        
        /// <summary>
        /// Only one step of history is kept: PreviousTimeMode is left as it was, so a second call
        /// applies the same mode again instead of toggling back.
        /// </summary>
        public void SetPreviousTimeMode()
        {
            CurrentTimeMode = PreviousTimeMode;
            UnityEngine.Time.timeScale = _timeConfigurations.First(x => x.TimeMode == CurrentTimeMode).Scale;
            OnChangeTimeMode?.Invoke(CurrentTimeMode);
        }
        
        /// <summary>
        /// Interpolates timeScale over p_duration seconds of unscaled time. It changes neither
        /// CurrentTimeMode nor raises events.
        /// </summary>
        public IEnumerator TimeTransition(TimeMode p_targetTimeMode, float p_duration)
        {
            // Starts from the configured scale of the current mode, not from whatever value
            // timeScale holds now.
            float currentTimeModeScale = _timeConfigurations.First(x => x.TimeMode == CurrentTimeMode).Scale;
            float targetTimeModeScale = _timeConfigurations.First(x => x.TimeMode == p_targetTimeMode).Scale;
            
            // Elapsed time grows by unscaled delta, so the transition keeps moving even when the
            // scale reaches 0. From Normal (1) to Bullet (0.25) over 2 seconds, the scale at 1
            // second is 0.625.
            for ( float elapsedTime = UnityEngine.Time.deltaTime; elapsedTime <= p_duration; elapsedTime += UnityEngine.Time.unscaledDeltaTime)
            {
                float value = Mathf.Lerp(currentTimeModeScale, targetTimeModeScale, elapsedTime/ p_duration);
                UnityEngine.Time.timeScale = value;
                yield return value;
            }

            // The loop stops short of the target, or never runs for a zero duration, so the target
            // scale is set exactly at the end.
            UnityEngine.Time.timeScale = targetTimeModeScale;
            yield return targetTimeModeScale;
        }
    }
}
