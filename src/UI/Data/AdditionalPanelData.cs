/*
 * Runtime panel settings: a canvas group, fade-in and fade-out times, and an always-on-top flag.
 */
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    public struct AdditionalPanelData
    {
        public CanvasGroup CanvasGroup;
        public float FadeInTime;
        public float FadeOutTime;
        public bool IsAlwaysOnTop;
    }
}
