// Stand-in for Wwise's AK.Wwise.Switch (Audiokinetic Wwise, not rebuilt): setting a switch on a
// GameObject, recorded by AkSoundEngine.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public class Switch : BaseType
    {
        /// <summary>Records the switch on the object; does nothing when the switch has no name.</summary>
        public void SetValue(GameObject gameObject)
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordSwitch(Name, gameObject);
        }
    }
}
