/*
 * Inspector-editable modifier lists. Each plain statistic gets a list of StatisticModifier entries
 * with several ways to total them, and each exhaustible statistic gets a flat amount to add.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class InspectorStatsModifiers
    {
        public StatModifiersReference[] StatModifiersReference;
        public ExStatModifiersReference[] ExStatModifiersReference;
    }

    [Serializable]
    public class StatModifiersReference
    {
        public InspectorStatisticReference Stat;
        public UintID StatID => new UlongID(Stat.ReferenceID).GetUintID();

        [SerializeField]
        private List<StatisticModifier> _modifiers = new List<StatisticModifier>();
        /// <summary>
        /// Returns a new array on each read, so changing it leaves the list untouched; AddModifier
        /// and AddModifiers are the ways to grow the list.
        /// </summary>
        public StatisticModifier[] Modifiers => _modifiers.ToArray();

        /// <summary>
        /// Percentage modifiers scale the running total, so order matters: [+10, +50%] gives 10 + 5
        /// = 15, while [+50%, +10] gives 0 + 0 + 10 = 10.
        /// </summary>
        public float SumModifiers()
        {
            float result = 0;

            foreach (StatisticModifier mod in Modifiers) {
                if (mod.IsPercentage)
                {
                    result += result * (mod.Value / 100);
                }
                else
                {
                    result += mod.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds only percentage modifiers, as fractions, e.g. 20% and 30% give 0.5; an empty list
        /// gives 0.
        /// </summary>
        public float SumModifiersPercentage()
        {
            float result = 0;

            foreach (StatisticModifier mod in Modifiers) {
                if (mod.IsPercentage)
                {
                    result += mod.Value / 100;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Adds only the flat modifiers and ignores percentages.
        /// </summary>
        public float SumModifiersValue()
        {
            float result = 0;

            foreach (StatisticModifier mod in Modifiers) {
                if (!mod.IsPercentage)
                {
                    result += mod.Value;
                }
            }
            
            return result;
        }

        public void AddModifier(StatisticModifier p_modifier)
        {
            _modifiers.Add(p_modifier);
        }
        public void AddModifiers (StatisticModifier[] p_modifiers)
        {
            _modifiers.AddRange(p_modifiers);
        }
    }

    [Serializable]
    public class ExStatModifiersReference
    {
        public InspectorExhaustibleStatisticReference ExStat;
        public UintID ExStatID => new UlongID(ExStat.ReferenceID).GetUintID();
        public float ValueToAdd;
    }
}
