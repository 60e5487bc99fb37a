// Stand-in for Game Creator 2's Condition (GameCreator.Runtime.VisualScripting, not rebuilt): a
// yes/no test that a designer places in a condition list. Subclasses override Run(Args) and Summary;
// Check(Args) runs the test.
using System;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    public abstract class Condition : TPolymorphicItem<Condition>
    {
        /// <summary>Runs the test for these args.</summary>
        public bool Check(Args args) => Run(args);

        protected abstract bool Run(Args args);

        /// <summary>The line the editor shows; by default the [Title] or the type's name.</summary>
        protected virtual string Summary => base.Title;

        /// <summary>A condition's title is its summary.</summary>
        public override string Title => Summary;
    }
}
