/*
 * Event definition asset whose Name is the asset name with underscores replaced by spaces, so
 * Foot_Step reads as Foot Step.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    [CreateAssetMenu(menuName = "Core/Animations/Definitions/Animation Event Definition", fileName = "Animation_Event_Definition")]
    public class AnimationEventDefinitionSO : ScriptableObject
    {
        public string Name => this.name.Replace("_", " ");
    }
}
