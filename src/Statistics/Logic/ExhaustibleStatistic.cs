/*
 * Tracks a depletable value that is spent and refills over time, kept between a minimum and a
 * maximum that may follow other statistics. The manager constructs it and then calls
 * ResolveDependencies once, which links value sources to plain statistics and sets the starting
 * value. For regenerable instances the manager then calls Regenerate each tick. Every change goes
 * through SetValue, which clamps the value, caches its fraction of the maximum and raises
 * OnValueUpdate; RangeUpdateHandler uses that cached fraction to keep the same fill level when a
 * linked bound changes. Save and Load carry the timers, modes and values across sessions.
 */
using System;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using UnityEngine;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Statistics.Logic
{
    using Time = UnityEngine.Time;

     public class ExhaustibleStatistic : IExhaustibleStatistic
    {
        private readonly ExhaustibleStatisticDefinitionSO _definition;
        private readonly ExhaustibleStatisticValue _initialValue;
        private readonly ExhaustibleStatisticValue _minValue;
        private readonly ExhaustibleStatisticValue _maxValue;
        private readonly ExhaustibleStatisticValue _regenerationValue;
        private readonly ExhaustibleStatisticValue _regenerationDelay;
        private readonly ExhaustibleStatisticValue _regenerationCooldown;

        /// <summary>
        /// Holds one earlier mode only. Starting from Default, setting PositiveOnly and then None
        /// and then calling ResetRegenerationMode gives PositiveOnly, and a second reset leaves it
        /// at PositiveOnly.
        /// </summary>
        private RegenerationMode _previousMode;
        private RegenerationMode _regenerationMode;
        /// <summary>
        /// Seconds counted toward the regeneration delay. Once it reaches the delay it stops
        /// growing until RemoveValue sets it back to 0.
        /// </summary>
        private float _regenerationTimer;
        private float _cooldownTimer;
        private float _currentValue;
        /// <summary>
        /// The current value divided by the maximum. SetValue refreshes it and RangeUpdateHandler
        /// reads it.
        /// </summary>
        private float _currentPercentageValue;
        private bool _isUnchangeable;

        public ExhaustibleStatisticData Data { get; }

        public bool IsRegenerable { get; }

        public ExhaustibleStatisticDefinitionSO Definition => _definition;
        public string StatName => _definition.Name;
        /// <summary>
        /// Emptiness allows for float error, so any value at or below Mathf.Epsilon counts as
        /// empty.
        /// </summary>
        public bool IsEmpty => _currentValue <= Mathf.Epsilon;
        public bool IsFull => Mathf.Approximately(_currentValue, _maxValue.GetValue());
        public float InitialValue => _initialValue.GetValue();
        public float MaxValue => _maxValue.GetValue();
        public float MinValue => _minValue.GetValue();
        public float RegenerationValue => GetRegenerationValue();
        public float RegenerateDelay => _regenerationDelay.GetValue(true, true);
        public float RegenerateCooldown => _regenerationCooldown.GetValue(true, true);
        public RegenerationMode CurrentRegenerationMode => _regenerationMode;

        public event Action OnValueUpdate;

        public ExhaustibleStatistic(ExhaustibleStatisticData p_data, ExhaustibleStatisticDefinitionSO p_definition)
        {
            Data = p_data;
            _definition = p_definition;

            IsRegenerable = p_data.IsRegenerable;

            _initialValue = new ExhaustibleStatisticValue(p_data.InitialValue);
            _minValue = new ExhaustibleStatisticValue(p_data.MinValue);
            _maxValue = new ExhaustibleStatisticValue(p_data.MaxValue);
            _regenerationValue = new ExhaustibleStatisticValue(p_data.RegenerationValue);
            _regenerationDelay = new ExhaustibleStatisticValue(p_data.RegenerationDelay);
            _regenerationCooldown = new ExhaustibleStatisticValue(p_data.RegenerationCooldown);

            _regenerationMode = RegenerationMode.Default;
            _previousMode = RegenerationMode.Default;
        }

        /// <summary>
        /// Links each value source whose dependency id matches a given statistic's id, compared by
        /// its Uint1 part, so one statistic can feed several sources; null entries are skipped.
        /// Only the minimum and maximum sources subscribe to their statistic's updates, because
        /// those bounds rescale the current value. The closing SetValue sets the starting value,
        /// clamped into range, once the linked sources are in place.
        /// </summary>
        public void ResolveDependencies(IStatistic[] p_dependencies)
        {
            void TryAssign(ExhaustibleStatisticValue p_value, IStatistic p_stat)
            {
                if (p_value.HasDependency)
                {
                    if (p_value.DependencyStatisticID.Value == p_stat.Data.StatisticID.Uint1)
                    {
                        p_value.DependencyStatistic = p_stat;
                    }
                }
            }

            for (int i = 0; i < p_dependencies.Length; i++)
            {
                if (p_dependencies[i] != null)
                {
                    TryAssign(_initialValue, p_dependencies[i]);
                    TryAssign(_minValue, p_dependencies[i]);
                    TryAssign(_maxValue, p_dependencies[i]);
                    TryAssign(_regenerationValue, p_dependencies[i]);
                    TryAssign(_regenerationDelay, p_dependencies[i]);
                    TryAssign(_regenerationCooldown, p_dependencies[i]);
                }
            }

            if (_minValue.DependencyStatistic != null)
            {
                _minValue.DependencyStatistic.ValueUpdate += RangeUpdateHandler;
            }

            if (_maxValue.DependencyStatistic != null)
            {
                _maxValue.DependencyStatistic.ValueUpdate += RangeUpdateHandler;
            }

            SetValue(_initialValue.GetValue());
        }

        /// <summary>
        /// True only if more than Mathf.Epsilon would remain, so removing exactly the whole value
        /// (10 from 10) reports insufficient.
        /// </summary>
        public bool IsValueSufficient(float p_removeValue)
        {
            return _currentValue - p_removeValue >= Mathf.Epsilon;
        }

        public float GetValue()
        {
            return _currentValue;
        }

        public void SetRegenerationMode(RegenerationMode p_mode)
        {
            _previousMode = _regenerationMode;
            _regenerationMode = p_mode;
        }

        public void ResetRegenerationMode()
        {
            _regenerationMode = _previousMode;
        }

        /// <summary>
        /// Runs once per tick. The delay timer must first reach the delay, then the cooldown timer
        /// must reach the cooldown; only then is a gain applied and the cooldown restarted. With a
        /// cooldown of about 0, the regeneration value acts as a rate scaled by deltaTime, so 5 per
        /// second at 0.02 s adds 0.1. Otherwise the full value is added once per cooldown period.
        /// </summary>
        public void Regenerate()
        {
            if (_regenerationMode == RegenerationMode.None) return;

            if (_regenerationTimer < _regenerationDelay.GetValue())
            {
                _regenerationTimer += Time.deltaTime;
                return;
            }

            if (_cooldownTimer < _regenerationCooldown.GetValue())
            {
                _cooldownTimer += Time.deltaTime;
                return;
            }

            _cooldownTimer = 0f;

            float value = RegenerationValue;

            if (Mathf.Approximately(_regenerationCooldown.GetValue(), 0f))
            {
                value *= Time.deltaTime;
            }

            AddValue(value);
        }

        /// <summary>
        /// Chooses which modifiers count according to the current mode. NegativeOnly subtracts the
        /// read with neither flag set from the read with only the second flag set, so the part both
        /// reads share drops out. A percentage regeneration value is a fraction of the maximum:
        /// 0.05 with a maximum of 100 gives 5.
        /// </summary>
        private float GetRegenerationValue()
        {
            float value;

            switch (_regenerationMode)
            {
                case RegenerationMode.Default:
                    value = _regenerationValue.GetValue(true, true);
                    break;
                case RegenerationMode.PositiveOnly:
                    value = _regenerationValue.GetValue(true, false);
                    break;
                case RegenerationMode.NegativeOnly:
                    value = _regenerationValue.GetValue(false, true) - _regenerationValue.GetValue(false, false);
                    break;
                case RegenerationMode.None:
                    value = 0f;
                    break;
                default:
                    value = 0f;
                    break;
            }

            if (_regenerationValue.IsPercentage)
            {
                value *= _maxValue.GetValue();
            }

            return value;
        }

        /// <summary>
        /// Both timers are set to their full lengths rather than 0, so the next Regenerate skips
        /// the delay and the cooldown and applies a gain at once.
        /// </summary>
        public void ResetRegenerationTimers()
        {
            _regenerationTimer = _regenerationDelay.GetValue();
            _cooldownTimer = _regenerationCooldown.GetValue();
        }

        public void SetValueToMax() => SetValue(_maxValue.GetValue());

        public void SetValueToMin() => SetValue(_minValue.GetValue());

        /// <summary>
        /// Does nothing while unchangeable. Otherwise it clamps into the bounds as read at this
        /// moment, then updates the cached fraction and notifies listeners.
        /// </summary>
        public void SetValue(float p_value)
        {
            if (_isUnchangeable) return;

            _currentValue = Mathf.Clamp(p_value, _minValue.GetValue(), _maxValue.GetValue());
            _currentPercentageValue = _currentValue / _maxValue.GetValue();

            OnValueUpdate?.Invoke();
        }

        public void AddValue(float p_value) => SetValue(_currentValue + p_value);

        /// <summary>
        /// Unlike AddValue, spending restarts regeneration: both timers go to 0, so the full delay
        /// has to pass again. An unchangeable statistic keeps both its value and its timers.
        /// </summary>
        public void RemoveValue(float p_value)
        {
            if (_isUnchangeable) return;

            SetValue(_currentValue - p_value);
            _regenerationTimer = 0f;
            _cooldownTimer = 0f;
        }

        public void SetIsUnchangeable(bool p_set)
        {
            _isUnchangeable = p_set;
        }

        /// <summary>
        /// Keeps the fill fraction when a linked bound statistic changes. At 50 of 100 the fraction
        /// is 0.5, so if the maximum becomes 120 the value becomes 60.
        /// </summary>
        private void RangeUpdateHandler()
        {
            SetValue(_maxValue.GetValue() * _currentPercentageValue);
        }

        internal void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue((uint)StatisticSaveKeys.PreviousRegenerationMode, (int)_previousMode);
            p_register.SetValue((uint)StatisticSaveKeys.CurrentRegenerationMode, (int)_regenerationMode);
            p_register.SetValue((uint)StatisticSaveKeys.RegenerationTimer, _regenerationTimer);
            p_register.SetValue((uint)StatisticSaveKeys.CooldownTimer, _cooldownTimer);
            p_register.SetValue((uint)StatisticSaveKeys.CurrentValue, _currentValue);
            p_register.SetValue((uint)StatisticSaveKeys.CurrentPercentageValue, _currentPercentageValue);
        }

        /// <summary>
        /// Restores the saved fields directly, bypassing the clamp and the unchangeable check in
        /// SetValue. It then notifies listeners so that displays match the loaded value.
        /// </summary>
        internal void Load(ILoadRegisterController p_register)
        {
            _previousMode = (RegenerationMode)p_register.GetValue<int>((uint)StatisticSaveKeys.PreviousRegenerationMode);
            _regenerationMode = (RegenerationMode)p_register.GetValue<int>((uint)StatisticSaveKeys.CurrentRegenerationMode);
            _regenerationTimer = p_register.GetValue<float>((uint)StatisticSaveKeys.RegenerationTimer);
            _cooldownTimer = p_register.GetValue<float>((uint)StatisticSaveKeys.CooldownTimer);
            _currentValue = p_register.GetValue<float>((uint)StatisticSaveKeys.CurrentValue);
            _currentPercentageValue = p_register.GetValue<float>((uint)StatisticSaveKeys.CurrentPercentageValue);

            OnValueUpdate?.Invoke();
        }


    }
}
