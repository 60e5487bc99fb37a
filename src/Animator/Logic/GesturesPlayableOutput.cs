/*
 * Gestures play as a stack of script playables spliced between this output's playable and its
 * input, with the newest nearest the output; the most recent one is tracked as the active gesture.
 * Play is a coroutine that may stop the active gesture, then creates the new one and waits a frame
 * before starting the animation task. It then waits until the gesture reports done or the
 * application exits, and runs the finish callback. Stop passes through to the active gesture and
 * does nothing when none is set.
 */
using System;
using System.Collections;
using ElleLia.Core.Animator.Data;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    internal class GesturesPlayableOutput : AnimationPlayableOutput<GesturePlayableBehaviour>
    {
        private GesturePlayableBehaviour _activeGesture;
        public bool IsPlaying => this._activeGesture != null;
        
        // CONSTRUCTORS: --------------------------------------------------------------------------

        public GesturesPlayableOutput() { }
        
        // PUBLIC METHODS: ------------------------------------------------------------------------
        
        internal override void RemoveChild(GesturePlayableBehaviour p_playable)
        {
            
        }
        
        public IEnumerator Play(AnimationClip p_animationClip, AnimationPlayConfiguration p_playConfiguration, AnimationTask p_animationTask, Action p_finishCallback)
        {
            var forcePlay = p_playConfiguration.PlayMode == ElleLia.Core.Animator.Data.PlayMode.Force;
            ConfigGesture config = p_playConfiguration.Config;
            AnimationLayerDefinitionSO layer = p_playConfiguration.Layer;

            // Under Force, or when the active gesture is looping and would not end by itself, the
            // old gesture is set to end without a fade of its own once the new one's delay and
            // fade-in have passed. For example, DelayIn 0.2 and TransitionIn 0.3 end it 0.5 past
            // its current elapsed time. A gesture that doesn't loop is otherwise left to finish
            // underneath.
            if (forcePlay || this._activeGesture != null && this._activeGesture.Clip.isLooping)
                this.Stop(config.DelayIn + config.TransitionIn, 0f);
            
            this._activeGesture = this.CreateGesture(p_animationClip, config, layer);
            
            // The task is started only on the frame after the gesture is spliced in.
            yield return null;
            
            p_animationTask.Start();

            while (this._activeGesture.IsDone == false && ApplicationManager.IsExiting == false)
            {
                yield return null;
            }
            
            this._activeGesture = null;
            p_finishCallback?.Invoke();
        }

        public void Stop(float p_delay, float p_transitionOut)
        {
            this._activeGesture?.Stop(p_delay, p_transitionOut);
        }
        
        // PRIVATE METHODS: -----------------------------------------------------------------------
        
        private GesturePlayableBehaviour CreateGesture(AnimationClip p_animationClip, ConfigGesture p_config, AnimationLayerDefinitionSO p_layer)
        {
            var behaviour = new GesturePlayableBehaviour(
                this._playableGraph,
                p_animationClip,
                p_config,
                p_layer
            );
            
            ScriptPlayable<GesturePlayableBehaviour> scriptPlayable = ScriptPlayable<GesturePlayableBehaviour>.Create(this._playableGraph, behaviour, 1);
            
            // The new playable takes over the current input, so the previous chain, including
            // earlier gestures, becomes its input 0. This has to happen before gesture.Create,
            // which reads that input.
            Playable inputPlayable = this._scriptPlayable.GetInput<Playable>(0);
            this._scriptPlayable.DisconnectInput(0);
            
            scriptPlayable.SetInputCount(1);
            scriptPlayable.ConnectInput(0, inputPlayable, 0);
            scriptPlayable.SetInputWeight(0, 1f);

            this._scriptPlayable.ConnectInput(0, scriptPlayable, 0);
            this._scriptPlayable.SetInputWeight(0, 1f);
            
            var gesture = scriptPlayable.GetBehaviour();
            gesture.Create(this._playableGraph, this);

            return gesture;
        }
    }
}
