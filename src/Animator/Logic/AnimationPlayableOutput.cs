/*
 * An abstract base for script playables that serve as output nodes over child behaviours of one
 * type. Initialize stores the owning playable, the graph and the override controller, gives the
 * owner one input at full weight, then calls a hook. RemoveChild is a no-op that subclasses can
 * override.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    internal abstract class AnimationPlayableOutput<TPlayableBehaviour> : PlayableBehaviour where TPlayableBehaviour : AnimationPlayableBehaviour
    {
        protected AnimatorOverrideController _animatorOverrideController;

        protected PlayableGraph _playableGraph;
        protected Playable _scriptPlayable;

        public void Initialize(Playable p_owner, PlayableGraph p_playableGraph, AnimatorOverrideController p_animatorOverrideController)
        {
            _scriptPlayable = p_owner;
            _playableGraph = p_playableGraph;
            _animatorOverrideController = p_animatorOverrideController;

            _scriptPlayable.SetInputCount(1);
            _scriptPlayable.SetInputWeight(0, 1f);

            OnInitialized();
        }

        internal virtual void RemoveChild(TPlayableBehaviour p_playableBehaviour) {}

        protected void OnInitialized() {}
    }
}
