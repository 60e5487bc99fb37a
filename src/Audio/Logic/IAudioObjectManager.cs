using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Data;

namespace ElleLia.Core.Audio.Logic
{
    /// <summary>
    /// Manages all audio interactions in relation to audio's objects.
    /// </summary>
    public interface IAudioObjectManager : ILogicManager<IObjectContainer>
    {
        /// <summary>
        /// Plays a sound on specific object.
        /// </summary>
        /// <param name="p_gameObjectAudioDefinitionSO"></param>
        void PlayAudio(AudioEventObjectDefinitionSO p_gameObjectAudioDefinitionSO);

        /// <summary>
        /// Switches audio on specific object.
        /// </summary>
        /// <param name="p_gameObjectAudioSwitchDefinition"></param>
        void SwitchAudio(AudioSwitchObjectDefinitionSO p_gameObjectAudioSwitchDefinition);
    }
}
