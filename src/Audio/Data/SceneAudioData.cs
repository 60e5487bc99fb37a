/*
 * Per-scene audio settings read by SceneAudioManager. They cover how to find the listener camera,
 * whether audio starts by itself, and the states, switches, RTPCs and events applied at start.
 */
using System;
using System.Collections.Generic;

namespace ElleLia.Core.Audio.Data
{
    [Serializable]
    public class SceneAudioData
    {
        /// <summary>
        /// When true, the camera is looked up by CameraName; otherwise the main camera is used.
        /// </summary>
        public bool FindCameraByName;
        public string CameraName;
        public bool SelfInitialize;
        
        public List<AK.Wwise.State> InitialStates;
        public List<AK.Wwise.Switch> InitialSwitches;
        public List<InitialRTPC> InitialRTPCs;
        public List<AK.Wwise.Event> InitialEvents;
    }
}
