// Stand-in for Wwise's AK.Wwise.Bank (Audiokinetic Wwise, not rebuilt): loading and unloading a sound
// bank. Nothing is read; AkSoundEngine records each load and unload in order.
using System;

namespace AK.Wwise
{
    [Serializable]
    public class Bank : BaseType
    {
        /// <summary>Records the load; does nothing when the bank has no name.</summary>
        public void Load()
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordBank(Name, true);
        }

        /// <summary>Records the unload; does nothing when the bank has no name.</summary>
        public void Unload()
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordBank(Name, false);
        }
    }
}
