/*
 * An asset that wraps one Wwise switch, which AudioObjectManager.SwitchAudio sets on its
 * container's game object.
 */
using AK.Wwise;
using UnityEngine;

namespace ElleLia.Core.Audio.Data
{
    [CreateAssetMenu(fileName = "Audio Switch Object Definition", menuName = "Audio/Definitions/Audio Switch Object Definition")]
    public class AudioSwitchObjectDefinitionSO : ScriptableObject
    {
        public AK.Wwise.Switch Switch;
    }
}
