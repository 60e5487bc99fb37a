// Stand-in for Wwise's callback types (Audiokinetic Wwise, not rebuilt): AkCallbackType,
// AkCallbackInfo and AkCallbackManager.EventCallback, which an event post may ask for. Only the end of
// event is sent, when the host ends a playing event (AkSoundEngine.EndPlayingEvent).
public enum AkCallbackType
{
    AK_EndOfEvent = 1
}

/// <summary>What the engine tells a callback; the stand-in sends an empty one.</summary>
public class AkCallbackInfo
{
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}
