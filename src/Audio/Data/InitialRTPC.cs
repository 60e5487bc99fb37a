using System;
using AK.Wwise;

namespace ElleLia.Core.Audio.Data
{
    /// <summary>
    /// Data container for initial RTPC values at scene startup.
    /// </summary>
    [Serializable]
    public struct InitialRTPC
    {
        /// <summary>
        /// Must reference an RTPC defined in the Wwise project, or setting the value has no effect.
        /// </summary>
        public AK.Wwise.RTPC Rtpc;
        /// <summary>
        /// Applied when the scene starts, before gameplay changes it.
        /// </summary>
        public float InitialValue;
    }
}
