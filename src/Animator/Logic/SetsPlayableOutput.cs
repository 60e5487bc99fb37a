/*
 * Animation sets are applied by splicing a script playable that carries the override controller
 * between this output's playable and its current input, with the newest nearest the output.
 * SetState is a coroutine that creates and inserts that playable, raises OnSetStarted, waits until
 * the set behaviour reports done, raises OnSetEnded and then clears both events. Inserted
 * behaviours are filed by layer index in a sorted list. RemoveChild takes them out again and
 * deletes a layer key once its list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ElleLia.Core.Animator.Logic
{
    internal class SetsPlayableOutput : AnimationPlayableOutput<SetPlayableBehaviour>
    {
        /// <summary>
        /// Keyed by layer index, and SetState files each set under key 0, the SetPlayable default.
        /// </summary>
        private readonly SortedList<int, List<SetPlayableBehaviour>> _layers;
        
        public event Action OnSetStarted;
        public event Action OnSetEnded;
        
        // CONSTRUCTORS: --------------------------------------------------------------------------

        public SetsPlayableOutput() => this._layers = new SortedList<int, List<SetPlayableBehaviour>>();

        // PUBLIC METHODS: ------------------------------------------------------------------------
        
        public IEnumerator SetState()
        {
            var setPlayable = ScriptPlayable<SetPlayableBehaviour>.Create(this._playableGraph, 0);

            setPlayable.GetBehaviour().Initialize(this._playableGraph, this._animatorOverrideController);
            setPlayable.SetInputCount(1);
            
            this.SetPlayable(ref setPlayable);
            
            this.OnSetStarted?.Invoke();
            yield return null;

            // The set behaviour marks itself done inside SetPlayable, so this loop ends at once
            // and OnSetEnded fires one frame after OnSetStarted.
            while (setPlayable.GetBehaviour().IsDone == false && ApplicationManager.IsExiting == false)
                yield return null;
            this.OnSetEnded?.Invoke();

            // Both events are emptied after each run, so handlers must be added again before every
            // SetState.
            this.OnSetStarted = null;
            this.OnSetEnded = null;
        }
        
        internal override void RemoveChild(SetPlayableBehaviour p_stateBehaviour)
        {
            if (p_stateBehaviour is null)
            {
                return;
            }
            int layerIndex = p_stateBehaviour.Layer;

            if (this._layers.TryGetValue(layerIndex, out List<SetPlayableBehaviour> stateBehaviours))
            {
                stateBehaviours.Remove(p_stateBehaviour);
                if (stateBehaviours.Count == 0)
                {
                    this._layers.Remove(layerIndex);
                }
            }
        }
        
        // PRIVATE METHODS: -----------------------------------------------------------------------
        
        private SetPlayableBehaviour SetPlayable(ref ScriptPlayable<SetPlayableBehaviour> p_statePlayable, int p_layerIndex = 0)
        {
            Playable outputPlayable = this._scriptPlayable;
            Playable inputPlayable = this._scriptPlayable.GetInput<Playable>(0);
            this._scriptPlayable.DisconnectInput(0);
            
            p_statePlayable.ConnectInput(0, inputPlayable, 0);
            p_statePlayable.SetInputWeight(0, 1f);

            outputPlayable.ConnectInput(0, p_statePlayable, 0);
            outputPlayable.SetInputWeight(0, 1f);
            
            var stateBehaviour = p_statePlayable.GetBehaviour();

            if (!this._layers.ContainsKey(p_layerIndex))
                this._layers.Add(p_layerIndex, new List<SetPlayableBehaviour>());

            // The behaviour is filed before Create runs, and its input is connected first because
            // Create reads input 0.
            this._layers[p_layerIndex].Add(stateBehaviour);
            
            stateBehaviour.Create(this._playableGraph, this);

            return stateBehaviour;
        }
    }
}
