using System;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Audio.Logic
{
    /// <summary>
    /// Handles audio routing and menagement in scene scope.
    /// </summary>
    public interface ISceneAudioManager : ILogicManager<ISceneContainer>, IInitializeElement, IDisposeElement
    {
        /// <summary>
        /// Invokes when audio is initialized.
        /// </summary>
        event Action OnAudioInitialized;

        /// <summary>
        /// Stops current playback of an event globally.
        /// </summary>
        /// <param name="p_event"></param>
        void Stop(AK.Wwise.Event p_event);

        /// <summary>
        /// Stops current playback of an event on given gameobject.
        /// </summary>
        /// <param name="p_event"></param>
        /// <param name="p_gameObject"></param>
        void Stop(AK.Wwise.Event p_event, GameObject p_gameObject);

        /// <summary>
        /// Plays an event globally.
        /// </summary>
        /// <param name="p_event"></param>
        void Post(AK.Wwise.Event p_event);

        /// <summary>
        /// Play an event from given gameobject.
        /// </summary>
        /// <param name="p_event"></param>
        /// <param name="p_gameObject"></param>
        void Post(AK.Wwise.Event p_event, GameObject p_gameObject);

        /// <summary>
        /// Plays an event and switch at the same time on given gameobject.
        /// </summary>
        /// <param name="p_event"></param>
        /// <param name="p_switch"></param>
        void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch);

        /// <summary>
        /// Plays an event and switch at the same time on given gameobject.
        /// </summary>
        /// <param name="p_event"></param>
        /// <param name="p_switch"></param>
        /// <param name="p_gameObject"></param>
        void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch, GameObject p_gameObject);

        /// <summary>
        /// Called after secene is loaded to initialize audio appropriatelly.
        /// </summary>
        void InitializeAudio();
        
        /// <summary>
        /// Plays mission ambient. Should be called inside mission in appropryate moment.
        /// </summary>
        void PlayAmbient();
    }
}
