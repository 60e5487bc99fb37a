/*
 * A project-level manager that passes its container to the base class and exposes two animation
 * event definitions read-only. The container supplies them through the installer's WithArguments.
 */
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Animator.Logic
{
    public class AnimationProjectManager : LogicManager<IProjectContainer>, IAnimationProjectManager
    {
        public AnimationEventDefinitionSO DefaultActionEvent { get; }
        public AnimationEventDefinitionSO VfxActionEvent { get; }
        public AnimationProjectManager(IProjectContainer p_container, 
            AnimationEventDefinitionSO p_defaultActionEvent, 
            AnimationEventDefinitionSO p_vfxActionEvent) : base(p_container)
        {
            DefaultActionEvent = p_defaultActionEvent;
            VfxActionEvent = p_vfxActionEvent;
        }
    }
}
