/*
 * Holds the custom-tick interval and a table that maps each time mode to a Unity time scale, as an
 * editor-created asset. The manager reads both and looks modes up in the table by value.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ElleLia.Core.Time.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "Configs/Core/Time/Time Project Config")]
    public class TimeProjectConfigSO : ScriptableObject
    {
        /// <summary>
        /// Min(0) keeps the interval non-negative in the inspector; zero turns custom ticks off,
        /// because the manager skips ticking at or below zero.
        /// </summary>
        [SerializeField, Min(0)] float _timeBetweenTicks;

        public float TimeBetweenTicks => _timeBetweenTicks;

        public TimeConfiguration[] TimeConfigurations = new TimeConfiguration[4]
        {
            new TimeConfiguration
            {
                TimeMode = TimeMode.Pause,
                Scale = 0,
            },
            new TimeConfiguration
            {
                TimeMode = TimeMode.Bullet,
                Scale = 0.25f
            },
            new TimeConfiguration
            {
                TimeMode = TimeMode.Normal,
                Scale = 1
            },
            new TimeConfiguration
            {
                TimeMode = TimeMode.Rapid,
                Scale = 4
            }
        };
        
        public TimeConfiguration GetTimeConfiguration(TimeMode p_mode)
        {
            // Returns the type's default value when no entry has the mode; if modes repeat, the
            // first entry wins.
            return TimeConfigurations.FirstOrDefault(x => x.TimeMode == p_mode);
        }
    }
}
