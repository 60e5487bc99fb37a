/*
 * Collects callbacks for one animation play and returns itself, so calls can be chained. Start can
 * run its started handlers any number of times. Finish takes a snapshot of the ended handlers and
 * clears both lists before invoking them, so a second Finish runs nothing.
 */
using System;
using ElleLia.Core.Animator.Data;

namespace ElleLia.Core.Animator.Logic
{
    public class AnimationTask
    {
        /// <summary>
        /// Read by the animator manager: when a Force play ends, the queue advances only if this is
        /// true.
        /// </summary>
        public bool ForceDequeue;
        
        private Action _onStarted;
        private Action _onEnded;
        
        internal AnimationTask() {}

        private void Dispose()
        {
            _onStarted = null;
            _onEnded = null;
        }

        public void Start()
        {
            _onStarted?.Invoke();
        }

        internal void Finish()
        {
            Action onEnded = _onEnded;
            Dispose();

            onEnded?.Invoke();
        }

        public AnimationTask Started(Action p_onStarted)
        {
            _onStarted += p_onStarted;
            return this;
        }

        public AnimationTask Ended(Action p_onEnded)
        {
            _onEnded += p_onEnded;
            return this;
        }
    }
}
