using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    [CreateAssetMenu(menuName = "Core/Animations/Animation Layer Definition", fileName = "Animation_Layer_Definition")]
    public class AnimationLayerDefinitionSO : ScriptableObject
    {
        [SerializeField]
        private AvatarMask _avatarMask;
        [SerializeField]
        private uint       _index;
        
        public AvatarMask AvatarMask => this._avatarMask;
        /// <summary>
        /// Passed as the mixer layer index when the mask is applied.
        /// </summary>
        public uint       Index      => this._index;
    }
}
