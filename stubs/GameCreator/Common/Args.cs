// Stand-in for Game Creator 2's Args (GameCreator.Runtime.Common, not rebuilt): the pair of objects a
// visual-scripting condition or instruction runs for, the one that runs it (Self) and the one it acts on
// (Target).
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public class Args
    {
        public GameObject Self { get; }
        public GameObject Target { get; }

        /// <summary>The same object is both Self and Target.</summary>
        public Args(GameObject target) : this(target, target)
        {
        }

        public Args(GameObject self, GameObject target)
        {
            Self = self;
            Target = target;
        }
    }
}
