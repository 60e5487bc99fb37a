/*
 * Counts down a set number of custom ticks from the scene time manager and becomes met when the
 * count reaches zero. The count can be scaled and reports its progress. It saves its counters so
 * that a loaded condition resumes where it stopped.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Time.Logic;
using System;
using UnityEngine;

namespace ElleLia.Core.Effects.Logic
{
    public sealed class TimeCondition : ICondition, IConditionModifiable, IProgressCondition
    {
        [SerializeField] private bool _keyCondition;
        [SerializeField] private uint _ticks;

        private uint _ticksLeft;
        private ITimeSceneManager _timeManager;
        private bool _isMet;
        private bool _isLoaded;

        public bool IsMet => _isMet;
        public bool KeyCondition => _keyCondition;

        /// <summary>
        /// The fraction of ticks remaining, falling from 1 toward 0. For example, 10 ticks with 3
        /// left gives 0.3, and a total of 0 ticks gives NaN.
        /// </summary>
        public float Progress => (float)_ticksLeft / _ticks;

        public event Action OnProcess;
        public event Action OnMet;


        public override string ToString() => "Time OnDisableCondition";

        public void Activate(IObjectContainer p_container)
        {
            // A fresh activation restarts the countdown, while a loaded instance keeps its
            // restored counters.
            if (!_isLoaded)
            {
                _isMet = false;
                _ticksLeft = _ticks;
            }

            _timeManager ??= p_container.Scene.GetElement<ITimeSceneManager>();
            
            // Removing before adding keeps repeated activations from subscribing Process twice.
            _timeManager.OnCustomTick -= Process;
            _timeManager.OnCustomTick += Process;
            
        }

        public void Deactivate(IObjectContainer p_container)
        {
            _timeManager.OnCustomTick -= Process;
        }

        public void Process()
        {
            if (_isMet) return;

            // With 2 ticks, the first Process leaves 1 and the second leaves 0 and raises OnMet.
            // Starting at 0, the first Process is met at once without decrementing.
            if (_ticksLeft > 0) _ticksLeft--;
            OnProcess?.Invoke();
            if (_ticksLeft == 0)
            {
                _isMet = true;
                OnMet?.Invoke();
            }
        }

        public void Modify(float p_modifier)
        {
            // Scales both the total and the remaining ticks. For example, 10 and 4 with a modifier
            // of 1.5 become 15 and 6.
            _ticks = (uint)Mathf.Round(_ticks * p_modifier);
            _ticksLeft = (uint)Mathf.Round(_ticksLeft * p_modifier);
        }

        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue<bool>(0, _keyCondition);
            p_register.SetValue(1, _ticks);
            p_register.SetValue(2, _ticksLeft);
            p_register.SetValue<bool>(3, _isMet);
        }

        /// <summary>
        /// Slots must be read in the same order Save wrote them.
        /// </summary>
        public void Load(ILoadRegisterController p_register)
        {
            _keyCondition = p_register.GetValue<bool>(0);
            _ticks = p_register.GetValue<uint>(1);
            _ticksLeft = p_register.GetValue<uint>(2);
            _isMet = p_register.GetValue<bool>(3);
            _isLoaded = true;
        }

        /// <summary>
        /// Only the settings are copied, so the copy is not loaded and starts a fresh countdown on
        /// activation.
        /// </summary>
        public ICondition Copy() => new TimeCondition { _ticks = _ticks, _keyCondition = _keyCondition };
    }
}
