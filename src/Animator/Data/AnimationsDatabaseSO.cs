/*
 * Database asset of animation data. The field-targeted SerializeField makes Unity save the
 * auto-property's backing field, so Elements persists in the asset.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    [CreateAssetMenu(fileName = "Animations_Database", menuName = "Core/Animations/Databases/Animations Database")]
    public class AnimationsDatabaseSO : DatabaseSO<AnimationDataSO>
    {
        [field: SerializeField]
        public override AnimationDataSO[] Elements { get; set; }
    }
}
