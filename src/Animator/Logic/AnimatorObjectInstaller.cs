/*
 * A scene component whose Install builds an AnimatorObjectManager for this object's container. It
 * passes in the animator controller and default animation set set in the inspector. The new
 * manager is not kept in a field here.
 */
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Animator.Logic
{
    public class AnimatorObjectInstaller : ObjectContainerInstaller
    {
        [SerializeField] private RuntimeAnimatorController _animatorController;
        [SerializeField] private AnimationSetSO _defaultSet;
        
        public override void Install()
        {
            new AnimatorObjectManager(Container, _animatorController, _defaultSet);
        }
    }
}
