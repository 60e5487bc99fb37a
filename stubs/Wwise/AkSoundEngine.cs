// Stand-in for Wwise's AkSoundEngine and AKRESULT (Audiokinetic Wwise, not rebuilt): nothing plays.
// The sound engine keeps a record, in call order, of what the AK.Wwise references posted or set on
// which GameObject: posts with their playing ids, stops, switches, RTPC values (global and per object),
// states, and bank loads and unloads. The host reads the record and ends playing events.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_Success = 1
}

public class AkSoundEngine
{
    private static readonly List<PostedEvent> s_posts = new List<PostedEvent>();
    private static readonly List<(string Name, GameObject GameObject)> s_stops = new List<(string, GameObject)>();
    private static readonly List<(string Name, GameObject GameObject)> s_switches = new List<(string, GameObject)>();
    private static readonly List<(string Name, GameObject GameObject, float Value)> s_rtpcs = new List<(string, GameObject, float)>();
    private static readonly List<string> s_states = new List<string>();
    private static readonly List<(string Name, bool Loaded)> s_banks = new List<(string, bool)>();
    private static uint s_lastPlayingId;

    /// <summary>Sets a global RTPC value (recorded with a null GameObject).</summary>
    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        RecordRtpc(in_pszRtpcName, null, in_value);
        return AKRESULT.AK_Success;
    }

    #region Host-only record

    /// <summary>
    /// Host-only (not in Wwise, where the loaded banks decide it): names of events that no loaded bank
    /// holds. Posting one fails (playing id 0), as in Wwise.
    /// </summary>
    public static ISet<string> MissingEvents { get; } = new HashSet<string>();

    /// <summary>Host-only (not in Wwise): every successful post, in order.</summary>
    public static IReadOnlyList<PostedEvent> Posts => s_posts;

    /// <summary>Host-only (not in Wwise): every Event.Stop, in order: event name and object.</summary>
    public static IReadOnlyList<(string Name, GameObject GameObject)> Stops => s_stops;

    /// <summary>Host-only (not in Wwise): every Switch.SetValue, in order: switch name and object.</summary>
    public static IReadOnlyList<(string Name, GameObject GameObject)> Switches => s_switches;

    /// <summary>
    /// Host-only (not in Wwise): every RTPC value set, in order: RTPC name, object (null for the global
    /// SetRTPCValue) and value.
    /// </summary>
    public static IReadOnlyList<(string Name, GameObject GameObject, float Value)> RtpcValues => s_rtpcs;

    /// <summary>Host-only (not in Wwise): every State.SetValue, in order: the state names.</summary>
    public static IReadOnlyList<string> States => s_states;

    /// <summary>Host-only (not in Wwise): every Bank.Load (Loaded true) and Bank.Unload (false), in order.</summary>
    public static IReadOnlyList<(string Name, bool Loaded)> Banks => s_banks;

    /// <summary>
    /// Host-only (not in Wwise, where the engine does it when the sound finishes): ends the event
    /// instance with this playing id, whether still playing or already stopped, and, if its post asked
    /// for AK_EndOfEvent with a callback, calls it with the post's cookie. Returns false (and calls
    /// nothing) for an unknown id or an instance already ended.
    /// </summary>
    public static bool EndPlayingEvent(uint p_playingId)
    {
        var post = s_posts.Find(p => p.PlayingId == p_playingId);
        if (post == null || post.IsEnded) return false;

        post.IsPlaying = false;
        post.IsEnded = true;
        if ((post.Flags & (uint) AkCallbackType.AK_EndOfEvent) != 0)
        {
            post.Callback?.Invoke(post.Cookie, AkCallbackType.AK_EndOfEvent, new AkCallbackInfo());
        }

        return true;
    }

    /// <summary>Host-only (not in Wwise): one recorded post of an event.</summary>
    public sealed class PostedEvent
    {
        public uint PlayingId { get; internal set; }
        public string Name { get; internal set; }
        public GameObject GameObject { get; internal set; }
        public uint Flags { get; internal set; }
        public object Cookie { get; internal set; }

        /// <summary>True from the post until Event.Stop on its object or EndPlayingEvent.</summary>
        public bool IsPlaying { get; internal set; }

        /// <summary>True once EndPlayingEvent has ended it (and sent its end of event, if asked).</summary>
        public bool IsEnded { get; internal set; }

        internal AkCallbackManager.EventCallback Callback;
    }

    #endregion

    #region Recording, for the AK.Wwise stand-ins

    internal static uint RecordPost(string p_name, GameObject p_gameObject, uint p_flags,
        AkCallbackManager.EventCallback p_callback, object p_cookie)
    {
        var post = new PostedEvent
        {
            PlayingId = ++s_lastPlayingId,
            Name = p_name,
            GameObject = p_gameObject,
            Flags = p_flags,
            Cookie = p_cookie,
            Callback = p_callback,
            IsPlaying = true
        };
        s_posts.Add(post);
        return post.PlayingId;
    }

    internal static void RecordStop(string p_name, GameObject p_gameObject)
    {
        s_stops.Add((p_name, p_gameObject));
        foreach (var post in s_posts)
        {
            if (post.IsPlaying && post.Name == p_name && post.GameObject == p_gameObject) post.IsPlaying = false;
        }
    }

    internal static void RecordSwitch(string p_name, GameObject p_gameObject) => s_switches.Add((p_name, p_gameObject));

    internal static void RecordRtpc(string p_name, GameObject p_gameObject, float p_value) => s_rtpcs.Add((p_name, p_gameObject, p_value));

    internal static void RecordState(string p_name) => s_states.Add(p_name);

    internal static void RecordBank(string p_name, bool p_loaded) => s_banks.Add((p_name, p_loaded));

    #endregion
}
