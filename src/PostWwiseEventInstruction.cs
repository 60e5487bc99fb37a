/*
 * Game Creator instruction that posts a configured Wwise event on a game object resolved from the
 * run's arguments, then completes immediately.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.VisualScripting;

namespace ElleLia.Core
{
    [Title("Post Wwise Event")]
    [Category("EVVOVO/Audio/Post Wwise Event")]
    [Keywords("Wwise", "Audio", "Post", "SFX", "Effect", "Sound", "Event")]
    [Image(typeof(IconAudioSource), ColorTheme.Type.Yellow)]
    [Serializable]
    public class PostWwiseEventInstruction : Instruction
    {
        [SerializeField] private AK.Wwise.Event _event;

        [SerializeField]
        private PropertyGetGameObject _target = GetGameObjectCharactersInstance.Create;

        protected override Task Run(Args args)
        {
            // Casting to object makes these plain reference checks that skip any overloaded
            // equality; if either is missing, nothing is posted.
            if ((object)this._target == null || (object)_event == null)
            {
                return DefaultResult;
            }

            var unityObject = this._target.Get(args);
            _event.Post(unityObject);
            return DefaultResult;
        }

        public override string Title => $"Post {this.EventName} event on {this._target}";

        /// <summary>
        /// Falls back to "(none)" so the title still reads when no event is assigned.
        /// </summary>
        private string EventName => _event != null ? this._event.Name : "(none)";
    }
}
