// Stand-in for Wwise's AK.Wwise.RTPC (Audiokinetic Wwise, not rebuilt): setting a game parameter's value
// on a GameObject, recorded by AkSoundEngine.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public class RTPC : BaseType
    {
        /// <summary>Records the value on the object; does nothing when the RTPC has no name.</summary>
        public void SetValue(GameObject gameObject, float value)
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordRtpc(Name, gameObject, value);
        }
    }
}
