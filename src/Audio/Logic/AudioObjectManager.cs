/*
 * Posts Wwise events and sets Wwise switches on the game object of the container this manager was
 * built for. Both are taken from definition assets.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Data;
using UnityEngine;

namespace ElleLia.Core.Audio.Logic
{
    public class AudioObjectManager : LogicManager<IObjectContainer>, IAudioObjectManager
    {
        public AudioObjectManager(IObjectContainer p_objContainer) : base(p_objContainer)
        {
        }

        public void PlayAudio(AudioEventObjectDefinitionSO p_gameObjectAudioDefinition)
        {
            // A missing definition is logged and ignored. A present definition with no Event is
            // skipped silently by the null-conditional call below.
            if (p_gameObjectAudioDefinition == null)
            {
                Debug.Log("Audio event definition is empty!!");
                return;
            }
            
            p_gameObjectAudioDefinition.Event?.Post(Container.GameObject);
        }
        
        public void SwitchAudio(AudioSwitchObjectDefinitionSO p_gameObjectAudioSwitchDefinition)
        {
            if (p_gameObjectAudioSwitchDefinition == null)
            {
                Debug.Log("Audio switch definition is empty!!");
                return;
            }
            
            // As with PlayAudio, a definition with no Switch is skipped without a log.
            p_gameObjectAudioSwitchDefinition.Switch?.SetValue(Container.GameObject);
        }
    }
}
