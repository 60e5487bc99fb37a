/*
 * A gesture plays one clip through its own animator controller over the animation coming into its
 * playable, blending in by a smoothed weight. The constructor records the start time and builds
 * the controller. Once the script playable exists, Create splices a two-input layer mixer between
 * it and its old input, with the gesture on input 1. Each PrepareFrame keeps the clip paused
 * during the start delay, then advances speed-scaled elapsed time, fades toward the configured
 * weight and fades out near the end. When elapsed time reaches the duration the playable is marked
 * done, and on the next frame the gesture removes itself and reconnects its output to the base
 * input.
 */
using ElleLia.Core.Animator.Data;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    using Time = UnityEngine.Time;

    internal class GesturePlayableBehaviour : AnimationPlayableBehaviour
    {
        private readonly AnimationLayerDefinitionSO _layer;
        private readonly AnimationClip              _clip;
        private readonly EnablerFloat               _duration;
        private readonly AnimFloat                  _weight;

        /// <summary>
        /// Taken from Time.time in the constructor, so the start delay counts from construction and
        /// runs in scaled game time.
        /// </summary>
        private readonly float                _startTime;
        /// <summary>
        /// Set in Create, and OnDestroyed reports to it, so Create must have run before teardown.
        /// </summary>
        private          GesturesPlayableOutput _parentPlayable;
        
        private ConfigGesture _config;
        /// <summary>
        /// Grows only after the delay and is scaled by the config speed, so it is compared against
        /// a duration in the same speed-scaled units.
        /// </summary>
        private float         _elapsedTime;
        private bool          _isInDelay;
        private bool          _shouldDestroy;

        public AnimationClip Clip => this._clip;

        // CONSTRUCTORS: --------------------------------------------------------------------------

        public GesturePlayableBehaviour() { }
        
        public GesturePlayableBehaviour(PlayableGraph p_playableGraph, AnimationClip p_animationClip, ConfigGesture p_config, 
            AnimationLayerDefinitionSO p_layer)
        {
            this._clip = p_animationClip;
            this._config = p_config;
            this._layer = p_layer;
            
            this._startTime = Time.time;
            this._elapsedTime = 0f;

            // The weight starts at zero so the gesture fades in instead of appearing at once; its
            // target is set once the delay ends.
            this._weight = new AnimFloat(0f, p_config.TransitionIn);
            this._duration = new EnablerFloat(false, -1f);
            this._isInDelay = true;

            this.IsDone = false;

            this._animatorPlayable = AnimatorControllerPlayable.Create(p_playableGraph, CreateController(p_animationClip));
        }

        public void Create(PlayableGraph p_playableGraph, GesturesPlayableOutput p_parentPlayable)
        {
            this._parentPlayable = p_parentPlayable;
            
            // Create reads input 0, so the caller must connect the incoming animation before
            // calling it, as CreateGesture does.
            Playable inputPlayable = this._scriptPlayable.GetInput<Playable>(0);
            this._scriptPlayable.DisconnectInput(0);
            
            AnimationLayerMixerPlayable mixerPlayable = AnimationLayerMixerPlayable.Create(p_playableGraph, 2);
            mixerPlayable.ConnectInput(0, inputPlayable, 0);
            mixerPlayable.ConnectInput(1, this._animatorPlayable, 0);
            
            this._scriptPlayable.ConnectInput(0, mixerPlayable, 0);
            this._scriptPlayable.SetInputWeight(0, 1f);

            // The mask is applied only if the layer asset has one, on input 1, the gesture's; with
            // no mask the gesture covers the whole body.
            if (this._layer && this._layer.AvatarMask)
                mixerPlayable.SetLayerMaskFromAvatarMask(1, this._layer.AvatarMask);
            
            mixerPlayable.SetLayerAdditive(1, false);
            mixerPlayable.SetInputWeight(0, 1f);
            // The gesture input starts silent, and PrepareFrame raises it each frame from the
            // smoothed weight.
            mixerPlayable.SetInputWeight(1, 0f);
        }
        
        // OVERRIDE METHODS: ----------------------------------------------------------------------

        public override void PrepareFrame(Playable p_playable, FrameData p_info)
        {
            p_playable.SetSpeed(this._config.Speed);
            
            this.UpdateFrame(ref p_playable);
            
            // The weight goes into the mixer only while the playable isn't done, and UpdateFrame
            // runs first so this frame's weight is the one used.
            if (p_playable.IsDone() == false)
            {
                Playable inputPlayable = p_playable.GetInput(0);
                inputPlayable.SetInputWeight(1, this.GetWeight());
            }
            
            // Teardown runs one frame after the playable is marked done, so the final weight has
            // been applied first; it rewires the output straight to the base input and then
            // destroys this playable, its mixer and its clip controller.
            if (this._shouldDestroy)
            {
                Playable mixer = p_playable.GetInput(0);
                Playable basePlayable = mixer.GetInput(0);
                Playable output = p_playable.GetOutput(0);

                mixer.DisconnectInput(0);
                output.DisconnectInput(0);
                
                output.ConnectInput(0, basePlayable, 0);
                output.SetInputWeight(0, 1f);
                
                p_playable.Destroy();
                mixer.Destroy();
                this._animatorPlayable.Destroy();
                this.OnDestroyed();
                return;
            }
            
            // Setting IsDone lets the waiting coroutine in GesturesPlayableOutput finish, while
            // _shouldDestroy puts the teardown off to the next PrepareFrame.
            if (p_playable.IsDone())
            {
                this.IsDone = true;
                this._shouldDestroy = true;
            }
        }
        
        public override void OnPlayableCreate(Playable p_playable)
        {
            base.OnPlayableCreate(p_playable);
            this._scriptPlayable = p_playable;
            this._scriptPlayable.SetSpeed(this._config.Speed);
            
            // Durations at or below float.Epsilon, and looping clips, mean play with no set end; the
            // gesture then ends only through Stop.
            if (this._config.Duration > float.Epsilon && !this._clip.isLooping)
            {
                this._duration.IsEnabled = true;
                this._duration.Value = this._config.Duration;
            }
        }
        
        // PUBLIC METHODS: ------------------------------------------------------------------------
        
        public override void Stop(float p_delay, float p_transitionOut)
        {
            // During the start delay nothing has blended in yet, so the gesture ends with no wait
            // and no fade. Elapsed time is still 0, the total becomes 0, and the next frame marks
            // the playable done.
            if (this._isInDelay)
            {
                this._animatorPlayable.SetDone(true);
                p_delay = 0f;
                p_transitionOut = 0f;
            }

            // The end is placed after the wait and the fade-out, counted from the current elapsed
            // time. For example, elapsed 1.2, delay 0.3 and fade 0.5 give 2.0, and UpdateDuration
            // then starts the fade at 1.5 unless TransitionIn is larger.
            float totalDuration = this._elapsedTime + p_delay + p_transitionOut;
            this._config.Duration = totalDuration;
            this._config.TransitionOut = p_transitionOut;

            this._duration.IsEnabled = true;
            this._duration.Value = totalDuration;
        }
        
        protected override void OnDestroyed()
        {
            this._parentPlayable.RemoveChild(this);
        }

        // PRIVATE METHODS: -----------------------------------------------------------------------
        
        private void UpdateFrame(ref Playable p_playable)
        {
            // While inside DelayIn, the controller stays paused and elapsed time does not advance.
            if (Time.time - this._startTime < this._config.DelayIn)
            {
                this._animatorPlayable.Pause();
                this._isInDelay = true;
            }
            else
            {
                this.UpdateElapsedTime();
            }
            
            // This must follow the elapsed-time step. UpdateElapsedTime resets the target to the
            // fade-in weight every frame, and only the fade-out setting applied after it keeps the
            // weight falling.
            this.UpdateDuration();
            
            this._weight.UpdateWithDelta(Time.deltaTime);
            
            if (this._duration.IsEnabled && this._elapsedTime >= this._duration.Value)
            {
                p_playable.SetDone(true);
            }
        }
        
        private void UpdateElapsedTime()
        {
            this._animatorPlayable.Play();
            this._isInDelay = false;
            this._weight.Target = this._config.Weight;
            // Smoothing is divided by speed so the fade keeps pace with the clip: TransitionIn 0.4
            // at speed 2 gives a smoothing of 0.2.
            this._weight.Smooth = this._config.TransitionIn / this._config.Speed;
            // At speed 2, a 0.016 s frame adds 0.032 to elapsed time.
            this._elapsedTime += Time.deltaTime * this._config.Speed;
        }

        private void UpdateDuration()
        {
            // A looping clip has a duration only once stopped.
            if (this._duration.IsEnabled)
            {
                // The fade-out begins TransitionOut before the end, but never before TransitionIn.
                // Duration 2, out 0.5 and in 0.3 give 1.5, while Duration 0.6 gives max(0.1, 0.3)
                // = 0.3.
                float startTransitionTime = Mathf.Max(this._config.Duration - this._config.TransitionOut, this._config.TransitionIn);
                
                if (this._elapsedTime >= startTransitionTime)
                {
                    this._weight.Target = 0f;
                    this._weight.Smooth = this._config.TransitionOut / this._config.Speed;
                }
            }
        }

        private float GetWeight()
        {
            return this._weight.Current;
        }
    }
}
