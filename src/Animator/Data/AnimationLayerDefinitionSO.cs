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
        /// Not read by the gestures: the mask always goes on input 1 of a gesture's two-input mixer.
        /// </summary>
        public uint       Index      => this._index;
    }
}
