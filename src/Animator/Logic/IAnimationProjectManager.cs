/*
 * Project-level manager contract exposing two animation event definitions, a default action event
 * and a Vfx action event.
 */
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Animator.Logic
{
    public interface IAnimationProjectManager : ILogicManager<IProjectContainer>
    {
        AnimationEventDefinitionSO DefaultActionEvent { get; }
        AnimationEventDefinitionSO VfxActionEvent { get; }
    }
}
