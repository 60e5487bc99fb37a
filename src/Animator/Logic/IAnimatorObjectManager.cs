/*
 * Per-object animation contract exposing the current animation data, the animator and its override
 * controller, and an events handler. It also raises events for animation start and end, set
 * changes and new animation tasks. Play accepts a clip, a data asset or an action, each with an
 * optional play configuration, and returns an AnimationTask. Sets can be entered and left, and
 * GetSetAnimation picks an action's animation according to a PlaySetMode, with a fallback flag.
 */
using System;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Animator.Logic
{
    public interface IAnimatorObjectManager : ILogicManager<IObjectContainer>, IInitializeElement, IDisposeElement
    {
        public AnimationDataSO CurrentAnimation { get; }
        public UnityEngine.Animator Animator { get; }
        public AnimatorOverrideController AnimatorController { get; }
        public AnimatorEventsHandler Events { get; }

        public event Action<string> OnAnimationStarted;
        public event Action<string> OnAnimationEnded;
        public event Action<AnimationSetSO> OnSetChanged;
        public event Action<AnimationClip, AnimationTask> OnAnimationTask;
        
        public void Clear();
        public void Stop();
        
        public AnimationTask Play(AnimationClip p_animationClip, AnimationPlayConfiguration p_playConfiguration = null);
        public AnimationTask Play(AnimationDataSO p_animationData, AnimationPlayConfiguration p_playConfiguration = null);
        public AnimationTask Play(AnimationActionSO p_animationAction, AnimationPlayConfiguration p_playConfiguration = null);

        public void EnterSet(AnimationSetSO p_animationSet);
        public void ExitSet(AnimationSetSO p_animationSet = null);
        public AnimationDataSO GetSetAnimation(AnimationActionSO p_action, bool p_useDefaultFallback, PlaySetMode p_playSetMode = PlaySetMode.DefaultAnimation);
    }
}
