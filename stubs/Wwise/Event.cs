// Stand-in for Wwise's AK.Wwise.Event (Audiokinetic Wwise, not rebuilt): posting and stopping an event on
// a GameObject. Nothing plays; AkSoundEngine records each post with its playing id.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public class Event : BaseType
    {
        /// <summary>Posts without callbacks; returns the playing id, or 0 when the post failed.</summary>
        public uint Post(GameObject gameObject) => Post(gameObject, 0, null);

        /// <summary>
        /// Returns the playing id (increasing, never 0), or 0 when the post failed: the event has no
        /// name or is in AkSoundEngine.MissingEvents, or the object is null or destroyed. A failed post
        /// records nothing and calls nothing back. With AK_EndOfEvent in the flags, the callback gets
        /// the cookie when the event ends.
        /// </summary>
        public uint Post(GameObject gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie = null)
        {
            if (!IsValid() || gameObject == null || AkSoundEngine.MissingEvents.Contains(Name)) return 0;
            return AkSoundEngine.RecordPost(Name, gameObject, flags, callback, cookie);
        }

        /// <summary>
        /// Stops this event's playing instances on the object (recorded). Their end of event still
        /// waits for the host's AkSoundEngine.EndPlayingEvent, as the engine sends it later.
        /// </summary>
        public void Stop(GameObject gameObject)
        {
            if (!IsValid()) return;
            AkSoundEngine.RecordStop(Name, gameObject);
        }
    }
}
