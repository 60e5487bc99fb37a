/*
 * Holds two serializable Wwise events for UI click sounds.
 */
using System;
using AK.Wwise;

namespace ElleLia.Core.UI.Data
{
    [Serializable]
    public class UiAudioData
    {
        public Event ClickEvent;
        public Event ClickNotEvent;
    }
}
