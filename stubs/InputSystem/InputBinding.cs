// Stand-in for UnityEngine.InputSystem.InputBinding (Unity Input System, not rebuilt): a binding's
// control path and its binding groups ("Keyboard;Gamepad"). A mask made by MaskByGroup matches the
// bindings that share one of its groups.
using System;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        /// <summary>The control path, e.g. "&lt;Keyboard&gt;/escape".</summary>
        internal string Path;

        /// <summary>The binding groups, separated by ';'.</summary>
        public string groups { get; set; }

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };

        internal bool InGroup(string p_group) => Array.IndexOf(Split(groups), p_group) >= 0;

        /// <summary>As a mask: true when it sets no groups or shares a group with the binding.</summary>
        internal bool Matches(InputBinding p_binding)
        {
            var mine = Split(groups);
            return mine.Length == 0 || Array.Exists(mine, p_binding.InGroup);
        }

        private static string[] Split(string p_groups) =>
            p_groups?.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();

        [Flags]
        public enum DisplayStringOptions
        {
            DontIncludeInteractions = 4
        }
    }
}
