/*
 * Passes Unity animation events, which call AnimationEvent by name with a string, on to
 * OnAnimationEvent subscribers. Subscribers are dropped when the component is destroyed.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Animator.Logic
{
    public class AnimatorEventsHandler : MonoBehaviour
    {
        public event Action<string> OnAnimationEvent;

        public void AnimationEvent(string p_eventName)
        {
            OnAnimationEvent?.Invoke(p_eventName);
        }

        private void OnDestroy()
        {
            // Clearing the event here drops all subscriber references, so a destroyed handler no
            // longer keeps listeners alive.
            OnAnimationEvent = null;
        }
    }
}
