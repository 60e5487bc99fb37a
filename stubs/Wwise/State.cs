// Stand-in for Wwise's AK.Wwise.State (Audiokinetic Wwise, not rebuilt): setting a global state,
// recorded by AkSoundEngine.
using System;

namespace AK.Wwise
{
    [Serializable]
    public class State : BaseType
    {
        /// <summary>Records the state; does nothing when the state has no name.</summary>
        public void SetValue()
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordState(Name);
        }
    }
}
