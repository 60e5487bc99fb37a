using ElleLia.Core.Animator.Data;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    /// <summary>
    /// Puts an override controller at full weight over the incoming animation and reports itself done
    /// at once, while its playable stays in the graph.
    /// </summary>
    internal class SetPlayableBehaviour : AnimationPlayableBehaviour
    {
        private SetsPlayableOutput _parentPlayable;
        public int Layer { get; private set; }
        
        // CONSTRUCTORS: --------------------------------------------------------------------------

        public SetPlayableBehaviour() { }

        // PUBLIC METHODS: ------------------------------------------------------------------------

        public void Initialize(PlayableGraph p_playableGraph, RuntimeAnimatorController p_rtc)
        {
            this._animatorPlayable = AnimatorControllerPlayable.Create(p_playableGraph, p_rtc);
        }

        public void Create(PlayableGraph p_playableGraph, SetsPlayableOutput p_parentPlayable)
        {
            this._parentPlayable = p_parentPlayable;
            var mixerPlayable = AnimationLayerMixerPlayable.Create(p_playableGraph, 2);
            
            Playable inputPlayable = this._scriptPlayable.GetInput<Playable>(0);
            this._scriptPlayable.DisconnectInput(0);
            
            mixerPlayable.ConnectInput(0, inputPlayable, 0);
            mixerPlayable.ConnectInput(1, this._animatorPlayable, 0);
            
            this._scriptPlayable.ConnectInput(0, mixerPlayable, 0);
            this._scriptPlayable.SetInputWeight(0, 1f);
            
            mixerPlayable.SetInputWeight(0, 1f);
            // Both inputs at full weight with a non-additive layer, so the controller replaces
            // what lies under it.
            mixerPlayable.SetInputWeight(1, 1f);
            
            this._animatorPlayable.Play();

            
            // Done right after setup, so the waiting coroutine in SetsPlayableOutput finishes on
            // its next step. The playable is not marked done, since that would tear it down.
            this.IsDone = true;
        }
        
        public override void OnPlayableCreate(Playable p_playable)
        {
            base.OnPlayableCreate(p_playable);
            this._scriptPlayable = p_playable;
        }

        protected override void OnDestroyed()
        {
            this._parentPlayable.RemoveChild(this);
        }
    }
}
