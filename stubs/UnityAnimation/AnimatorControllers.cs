// Stand-in for UnityEngine.RuntimeAnimatorController and AnimatorOverrideController (Unity engine, not
// rebuilt): a controller is its list of clips (no states or transitions); an override controller keeps
// a base controller and clip overrides keyed by the name of the base clip they replace.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private readonly AnimationClip[] _clips;

        /// <summary>Host-only: a controller asset holding these clips (in Unity it is made in the editor).</summary>
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            name = "";
            _clips = clips ?? new AnimationClip[0];
        }

        internal RuntimeAnimatorController() : this(new AnimationClip[0])
        {
        }

        /// <summary>A new array on each call.</summary>
        public virtual AnimationClip[] animationClips => (AnimationClip[]) _clips.Clone();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller) => runtimeAnimatorController = controller;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// By the name of a base clip: its override if set, else the base clip; null if the base has no
        /// clip of that name. Setting a name the base lacks is ignored with a warning; setting null removes
        /// the override.
        /// </summary>
        public AnimationClip this[string name]
        {
            get
            {
                var original = BaseClip(name);
                if (original == null) return null;
                return _overrides.TryGetValue(name, out var clip) ? clip : original;
            }
            set
            {
                if (BaseClip(name) == null)
                {
                    Debug.LogWarning($"AnimatorOverrideController: the base controller has no clip named '{name}'.");
                    return;
                }

                if (value == null) _overrides.Remove(name);
                else _overrides[name] = value;
            }
        }

        /// <summary>The base controller's clips, each replaced by its override if there is one.</summary>
        public override AnimationClip[] animationClips => BaseClips().Select(c => c != null && _overrides.TryGetValue(c.name, out var o) ? o : c).ToArray();

        private AnimationClip[] BaseClips() => runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];

        private AnimationClip BaseClip(string p_name) => BaseClips().FirstOrDefault(c => c != null && c.name == p_name);
    }
}
