/*
 * Empty asset whose instances serve as keys, which AnimationSetSO matches by reference.
 */
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    [CreateAssetMenu(menuName = "Core/Animations/Sets/Animation Action", fileName = "Animation_Action")]
    public class AnimationActionSO : ScriptableObject
    { }
}
