/*
 * Animation sets map action assets to lists of clips and pick one in first, next, last or random
 * order. Each pick is remembered in the action's entry, so later calls can cycle on or avoid a
 * repeat. Because that index is stored on a serialized entry of the asset, every caller that uses
 * the same set shares one position. A set also exposes a locomotion config, a fallback set and a
 * fallback flag.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ElleLia.Core.Animator.Data
{
    [Serializable]
    public class AnimationActionReference
    {
        public AnimationActionSO Action;
        public AnimationDataSO[]  Animations;
        
        // -1 until the first pick, so a first Next gives clip 0.
        [HideInInspector]
        public int LastIndex = -1;
    }
    
    [CreateAssetMenu(menuName = "Core/Animations/Sets/Animation Set", fileName = "Animation_Set")]
    public class AnimationSetSO : ScriptableObject
    {
        [SerializeField]
        private bool _useDefaultFallback = true;
        
        [SerializeField]
        private AnimationActionReference[] _actions;
        [SerializeField]
        private LocomotionAnimationsDataSO _locomotion;
        
        [SerializeField]
        private AnimationSetSO _fallbackData;
        
        public AnimationActionReference[] Actions => this._actions;
        public LocomotionAnimationsDataSO Locomotion => this._locomotion;
        
        public AnimationSetSO FallbackData => this._fallbackData;
        public bool UseDefaultFallback => this._useDefaultFallback;
        
        public AnimationActionReference GetActionReference(AnimationActionSO p_definition)
        {
            // This is a linear search that compares action assets by reference, and the first
            // matching entry wins. When nothing matches it returns null, and each picker below
            // then returns null as well.
            foreach (AnimationActionReference action in this._actions)
            {
                if (action.Action == p_definition)
                {
                    return action;
                }
            }
            return null;
        }
        
        public AnimationDataSO GetFirstAnimation(AnimationActionSO p_definition)
        {
            AnimationActionReference actionReference = this.GetActionReference(p_definition);
            
            if (actionReference == null || actionReference.Animations.Length == 0) return null;
            
            // Resets the cycle, so a following GetNextAnimation returns clip 1.
            actionReference.LastIndex = 0;
            return actionReference.Animations[0];
        }
        
        public AnimationDataSO GetRandomAnimation(AnimationActionSO p_definition)
        {
            AnimationActionReference actionReference = this.GetActionReference(p_definition);
            
            if (actionReference == null || actionReference.Animations.Length == 0) return null;
            
            int index = Random.Range(0, actionReference.Animations.Length);

            // The roll is redrawn only while it equals the previous pick and there is more than
            // one clip. With three clips and LastIndex 1, a roll of 1 is drawn again, while a
            // single clip is returned every time. Random.Range excludes its upper bound, so the
            // index stays inside the array.
            while (index == actionReference.LastIndex && actionReference.Animations.Length > 1)
                index = Random.Range(0, actionReference.Animations.Length);
            
            actionReference.LastIndex = index;
            return actionReference.Animations[actionReference.LastIndex];
        }
        
        public AnimationDataSO GetNextAnimation(AnimationActionSO p_definition)
        {
            AnimationActionReference actionReference = this.GetActionReference(p_definition);
            
            if (actionReference == null || actionReference.Animations.Length == 0) return null;
            
            int index = actionReference.LastIndex + 1;

            // Wraps to the start: with three clips, LastIndex 2 gives 3, which becomes 0.
            if (index == actionReference.Animations.Length)
                index = 0;
            
            actionReference.LastIndex = index;
            return actionReference.Animations[actionReference.LastIndex];
        }
        
        public AnimationDataSO GetLastAnimation(AnimationActionSO p_definition)
        {
            AnimationActionReference actionReference = this.GetActionReference(p_definition);
            
            if (actionReference == null || actionReference.Animations.Length == 0) return null;
            
            actionReference.LastIndex = actionReference.Animations.Length - 1;

            return actionReference.Animations[actionReference.LastIndex];
        }
    }
}
