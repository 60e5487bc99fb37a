/*
 * An abstract playable node that tracks whether its animation finished or was cancelled, and
 * removes itself from the graph when it is done. Each frame it checks its own playable. Once that
 * playable reports done, it reconnects the node two steps upstream straight to its output,
 * destroys its own playable and calls a hook for subclasses. A static helper builds override
 * controllers from one shared base controller, which it loads from Resources on first use.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    internal abstract class AnimationPlayableBehaviour : PlayableBehaviour
    {
        private const string RTC_PATH = "GameCreator/AnimationClip";
        private static RuntimeAnimatorController RTC_ANIMATION;

        protected AnimatorControllerPlayable _animatorPlayable;
        protected Playable _scriptPlayable;

        public bool IsDone { get; protected set; }
        public bool IsCanceled { get; protected set; }

        public AnimationPlayableBehaviour()
        {
            IsDone = false;
            IsCanceled = false;
        }

        /// <summary>
        /// Only the controller playable, which subclasses assign, is marked done here, and the
        /// delay and transition arguments are not used. PrepareFrame reacts only when the playable
        /// it is given reports done.
        /// </summary>
        public virtual void Stop(float p_delay, float p_transitionOut)
        {
            IsCanceled = true;
            _animatorPlayable.SetDone(true);
        }

        public override void PrepareFrame(Playable p_playable, FrameData p_info)
        {
            base.PrepareFrame(p_playable, p_info);

            // The graph is assumed to run output, then this node, then one node on input 0, then
            // the set playable on that node's input 0. The set playable is reattached straight to
            // the output at full weight, so the output keeps playing it after this node is
            // destroyed.
            if (p_playable.IsDone())
            {
                IsDone = true;

                Playable gestureOut = p_playable.GetInput(0);
                Playable setPlayable = gestureOut.GetInput(0);

                Playable animationOut = p_playable.GetOutput(0);

                // The output's input 0 must be freed before setPlayable can be connected to it.
                gestureOut.DisconnectInput(0);
                animationOut.DisconnectInput(0);

                animationOut.ConnectInput(0, setPlayable, 0);
                animationOut.SetInputWeight(0, 1f);

                p_playable.Destroy();

                OnDestroyed();
            }
        }

        protected virtual void OnDestroyed() {}

        protected static AnimatorOverrideController CreateController(AnimationClip p_animationClip)
        {
            // The loaded controller is shared by every instance. If the resource is absent, the
            // load gives null and the next statement throws.
            if (RTC_ANIMATION == null)
                RTC_ANIMATION = Resources.Load<RuntimeAnimatorController>(RTC_PATH);

            // The override is keyed by the name of the base controller's first clip, so that clip
            // slot is the one replaced.
            return new AnimatorOverrideController(RTC_ANIMATION)
            {
                [RTC_ANIMATION.animationClips[0].name] = p_animationClip
            };
        }
    }
}
