/*
 * An asset that wraps one Wwise event for AudioObjectManager.PlayAudio to post. The event may be
 * left unset, and the post is then skipped.
 */
using AK.Wwise;
using UnityEngine;
using UnityEngine.Serialization;

namespace ElleLia.Core.Audio.Data
{
    [CreateAssetMenu(fileName = "Audio Event Object Definition", menuName = "Audio/Definitions/Audio Event Object Definition")]
    public class AudioEventObjectDefinitionSO : ScriptableObject
    {
        public AK.Wwise.Event Event;
    }
}
