/*
 * Serialized panel settings: an active-on-start flag, fade times that the Inspector keeps at zero
 * or above, and an always-on-top flag.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    [Serializable]
    internal struct PanelData
    {
        public bool ActiveOnStart;
        [Min(0f)]
        public float FadeInTime;
        [Min(0f)]
        public float FadeOutTime;
        public bool IsAlwaysOnTop;
    }
}
