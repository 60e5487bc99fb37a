/*
 * Gives a scene access to the project-wide time manager and relays its tick and mode-change events
 * through events of its own, so scene code subscribes here. InitializeElement fetches the project
 * manager, subscribes, and resets the mode to Normal; DisposeElement must come after it to
 * unsubscribe. Tick, config and current mode are read straight from the project manager.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;

namespace ElleLia.Core.Time.Logic
{
    public class TimeSceneManager : LogicManager<ISceneContainer>, ITimeSceneManager
    {
        public event Action OnCustomTick;
        public event Action<TimeMode> OnChangeTimeMode;

        ITimeProjectManager _timeManager;

        public ulong CurrentTick => _timeManager.CurrentTick;

        public TimeProjectConfigSO Config => _timeManager.Config;

        public TimeMode CurrentTimeMode => _timeManager.CurrentTimeMode;

        public TimeSceneManager(ISceneContainer p_sceneContainer) : base(p_sceneContainer) { }

        public void InitializeElement()
        {
            _timeManager = Container.Project.GetElement<ITimeProjectManager>(true);
            _timeManager.OnCustomTick += PublishCustomTick;
            _timeManager.OnChangeTimeMode += PublishChangeTimeMode;
            // The handlers are attached first, so this reset is already relayed through
            // OnChangeTimeMode.
            _timeManager.SetTimeMode(TimeMode.Normal);
        }

        public void DisposeElement()
        {
            _timeManager.OnCustomTick -= PublishCustomTick;
            _timeManager.OnChangeTimeMode -= PublishChangeTimeMode;
        }

        void PublishCustomTick()
        {
            OnCustomTick?.Invoke();
        }

        void PublishChangeTimeMode(TimeMode p_timeMode)
        {
            OnChangeTimeMode?.Invoke(p_timeMode);
        }
    }
}
