/*
 * A Zenject installer asset that binds IAnimationProjectManager to a single
 * AnimationProjectManager built with the two configured event definitions. The default event must
 * be assigned or the bindings throw, while the VFX event may be left empty. NonLazy creates the
 * manager when the container is built rather than on first request.
 */
using System;
using ElleLia.Core.Animator.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Animator.Logic
{
    [CreateAssetMenu(menuName = "Core/Animations/Animation Project Installer")]
    public class AnimationProjectInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private AnimationEventDefinitionSO _defaultActionEvent;
        [SerializeField] private AnimationEventDefinitionSO _vfxActionEvent;
        public override void InstallBindings()
        {
            if (_defaultActionEvent == null)
                throw new NullReferenceException("Default action event is null!");
            
            Container.Bind<IAnimationProjectManager>().To<AnimationProjectManager>()
                .AsSingle().WithArguments(_defaultActionEvent, _vfxActionEvent).NonLazy();
        }
    }
}
