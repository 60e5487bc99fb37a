/*
 * Locomotion config asset holding idle and sprint animation data and walk, run and sprint speeds,
 * which the inspector limits to 0–20. It also holds a blend time limited to 0–5.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    [CreateAssetMenu(menuName = "Core/Animations/Configs/Locomotion Animations Data", fileName = "Locomotion_Animations_Data")]
    public class LocomotionAnimationsDataSO : ScriptableObject
    {
        [Space(10)]
        public AnimationDataSO IdleAnimationData;
        
        [Space(10)]
        public AnimationDataSO SprintAnimationData;

        [Range(0, 20f)]
        public float WalkAnimSpeed    = 1f;
        [Range(0, 20f)]
        public float RunAnimSpeed  = 4f;
        [Range(0, 20f)]
        public float SprintAnimSpeed    = 6f;
        
        [Range(0, 5f)]
        public float BlendTime     = 0.5f;
    }
}
