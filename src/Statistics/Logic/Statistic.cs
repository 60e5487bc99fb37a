/*
 * Holds a plain numeric statistic whose value is worked out on every read from a base value and a
 * set of modifiers. Modifiers are kept in two sets, flat and percentage, and each set's values are
 * pre-summed into a positive and a negative total, so GetValue can include or leave out either
 * sign cheaply. AddModifier and RemoveModifier adjust those totals step by step, while an update
 * reported by any modifier triggers a full re-sum. Every change ends by raising ValueUpdate.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLia.Core.Statistics.Logic
{
    /// <summary>
    /// A plain attribute computed as (base + flat modifiers) × (1 + summed percentages / 100), as
    /// percentage modifiers hold whole percents. The percentage factor never drops below 0.
    /// </summary>
    public class Statistic : IStatistic
    {
        private readonly float _initialValue;

        /// <summary>
        /// Percentage modifiers, whose values are whole percents. Values at or above 0 are summed
        /// into the positive percent total and values below 0 into the negative one.
        /// </summary>
        private readonly HashSet<IStatisticModifier> _percentModifiers;
        private float _percentPositiveModifiersValue;
        private float _percentNegativeModifiersValue;

        private readonly HashSet<IStatisticModifier> _valueModifiers;
        private float _valueNegativeModifiersValue;
        private float _valuePositiveModifiersValue;

        public StatisticData Data { get; }
        public StatisticDefinitionSO Definition { get; }
        public bool IsPercentage => Definition.IsPercentageStat;

        public event Action ValueUpdate;
        /// <summary>
        /// When subscribed, its result replaces the stored base value in GetValue. With several
        /// subscribers only the last one's return value is used, as with any multicast delegate.
        /// </summary>
        public event FloatDelegate<IStatistic> OnGetValue;

        public Statistic(StatisticData p_data, StatisticDefinitionSO p_definition)
        {
            Data = p_data;
            Definition = p_definition;

            _initialValue = p_data.Value;

            _percentModifiers = new HashSet<IStatisticModifier>();
            _valueModifiers = new HashSet<IStatisticModifier>();
        }

        public void PublishValueUpdate()
        {
            ValueUpdate?.Invoke();
        }

        /// <summary>
        /// The sign bucket is chosen from the modifier's value at the moment it is added. A later
        /// change to that value is handled by OnModifierUpdate, which sorts every modifier again.
        /// </summary>
        public void AddModifier(IStatisticModifier p_modifier)
        {
            // A modifier already added is ignored, so it is counted and subscribed once.
            if (_percentModifiers.Contains(p_modifier) || _valueModifiers.Contains(p_modifier))
            {
                return;
            }

            p_modifier.OnUpdate += OnModifierUpdate;

            if (p_modifier.IsPercentage)
            {
                _percentModifiers.Add(p_modifier);

                if (p_modifier.Value >= 0f)
                {
                    _percentPositiveModifiersValue += p_modifier.Value;
                }
                else
                {
                    _percentNegativeModifiersValue += p_modifier.Value;
                }
            }
            else
            {
                _valueModifiers.Add(p_modifier);

                if (p_modifier.Value >= 0f)
                {
                    _valuePositiveModifiersValue += p_modifier.Value;
                }
                else
                {
                    _valueNegativeModifiersValue += p_modifier.Value;
                }
            }

            PublishValueUpdate();
        }

        /// <summary>
        /// Subtracts the modifier from the bucket that matches its current sign. The Max and Min
        /// clamps stop float error from leaving a positive total below 0 or a negative total above
        /// 0 after removals. A modifier that is not in the set for its kind is logged and ignored,
        /// and no event is raised.
        /// </summary>
        public void RemoveModifier(IStatisticModifier p_modifier)
        {
            if (p_modifier.IsPercentage)
            {
                if (!_percentModifiers.Contains(p_modifier))
                {
                    Debug.LogError("Trying to remove unadded modifier!");
                    return;
                }

                _percentModifiers.Remove(p_modifier);

                if (p_modifier.Value >= 0f)
                {
                    _percentPositiveModifiersValue -= p_modifier.Value;
                    _percentPositiveModifiersValue = Mathf.Max(0f, _percentPositiveModifiersValue);
                }
                else
                {
                    _percentNegativeModifiersValue -= p_modifier.Value;
                    _percentNegativeModifiersValue = Mathf.Min(0f, _percentNegativeModifiersValue);
                }
            }
            else
            {
                if (!_valueModifiers.Contains(p_modifier))
                {
                    Debug.LogError("Trying to remove unadded modifier!");
                    return;
                }

                _valueModifiers.Remove(p_modifier);

                if (p_modifier.Value >= 0f)
                {
                    _valuePositiveModifiersValue -= p_modifier.Value;
                    _valuePositiveModifiersValue = Mathf.Max(0f, _valuePositiveModifiersValue);
                }
                else
                {
                    _valueNegativeModifiersValue -= p_modifier.Value;
                    _valueNegativeModifiersValue = Mathf.Min(0f, _valueNegativeModifiersValue);
                }
            }

            p_modifier.OnUpdate -= OnModifierUpdate;

            PublishValueUpdate();
        }

        /// <summary>
        /// This clears everything and unsubscribes from the modifiers' OnUpdate.
        /// </summary>
        public void RemoveAllModifiers()
        {
            foreach (IStatisticModifier modifier in _percentModifiers.Concat(_valueModifiers))
            {
                modifier.OnUpdate -= OnModifierUpdate;
            }

            _percentModifiers.Clear();
            _valueModifiers.Clear();

            _percentPositiveModifiersValue = 0f;
            _percentNegativeModifiersValue = 0f;
            _valueNegativeModifiersValue = 0f;
            _valuePositiveModifiersValue = 0f;

            PublishValueUpdate();
        }

        /// <summary>
        /// Worked example: base 10, flat +5 and -3, percents +20 and -50 gives (10 + 5 - 3) ×
        /// max(0, 1 - 30/100) = 12 × 0.7 = 8.4. With positive modifiers left out it is (10 - 3) ×
        /// 0.5 = 3.5. Percent totals below -100 give 0, never a negative value.
        /// </summary>
        public float GetValue(bool p_includePositiveModifiers = true, bool p_includeNegativeModifiers = true)
        {
            float initialValue = _initialValue;

            if (OnGetValue != null)
            {
                initialValue = OnGetValue(this);
            }

            float valuePositiveMod = p_includePositiveModifiers ? _valuePositiveModifiersValue : 0f;
            float valueNegativeMod = p_includeNegativeModifiers ? _valueNegativeModifiersValue : 0f;

            float percentPositiveMod = p_includePositiveModifiers ? _percentPositiveModifiersValue : 0f;
            float percentNegativeMod = p_includeNegativeModifiers ? _percentNegativeModifiersValue : 0f;

            return (initialValue + valuePositiveMod + valueNegativeMod) * Mathf.Max(0f, 1f + (percentPositiveMod + percentNegativeMod) / 100f);
        }

        /// <summary>
        /// A flat statistic adds its value to the input. A percentage statistic multiplies the
        /// input by its value and rounds to two decimals, so 3 × 0.3333 = 0.9999 becomes 1.
        /// Math.Round here rounds halves to even.
        /// </summary>
        public float ModifyValue(float p_value)
        {
            if (!Definition.IsPercentageStat)
            {
                return p_value + GetValue();
            }

            return (float)Math.Round(p_value * GetValue() * 100f) / 100f;
        }

        /// <summary>
        /// Rebuilds all four totals from scratch instead of adjusting them, since the changed
        /// modifier's old value is not known. This also moves a modifier whose sign flipped into
        /// the right bucket.
        /// </summary>
        private void OnModifierUpdate()
        {
            _percentPositiveModifiersValue = 0f;
            _percentNegativeModifiersValue = 0f;

            foreach (IStatisticModifier modifier in _percentModifiers)
            {
                if (modifier.Value >= 0f)
                {
                    _percentPositiveModifiersValue += modifier.Value;
                }
                else
                {
                    _percentNegativeModifiersValue += modifier.Value;
                }
            }

            _valuePositiveModifiersValue = 0f;
            _valueNegativeModifiersValue = 0f;

            foreach (IStatisticModifier modifier in _valueModifiers)
            {
                if (modifier.Value >= 0f)
                {
                    _valuePositiveModifiersValue += modifier.Value;
                }
                else
                {
                    _valueNegativeModifiersValue += modifier.Value;
                }
            }

            PublishValueUpdate();
        }


    }
}
