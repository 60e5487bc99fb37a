// Stand-in for Wwise's Unity components AkGameObj (an emitter) and AkAudioListener (Audiokinetic
// Wwise, not rebuilt): plain MonoBehaviours; only their enabled state is used, which Behaviour keeps.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
}

public class AkAudioListener : MonoBehaviour
{
}
