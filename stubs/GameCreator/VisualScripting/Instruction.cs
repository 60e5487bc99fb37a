// Stand-in for Game Creator 2's Instruction (GameCreator.Runtime.VisualScripting, not rebuilt): one
// step of a designer's instruction list. Subclasses override Run(Args) and return DefaultResult when
// they finish at once; Execute(Args) runs the step.
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    public abstract class Instruction : TPolymorphicItem<Instruction>
    {
        /// <summary>An already finished task.</summary>
        protected static readonly Task DefaultResult = Task.CompletedTask;

        /// <summary>Not in the real library (which runs instructions from its instruction lists): for the host and tests.</summary>
        public Task Execute(Args args) => Run(args);

        protected abstract Task Run(Args args);
    }
}
