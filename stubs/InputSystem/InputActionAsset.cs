// Stand-in for UnityEngine.InputSystem.InputActionAsset (Unity Input System, not rebuilt): the asset
// that holds the action maps, enables or disables them all, and carries the binding mask. Setting the
// mask cancels presses whose binding it now masks out.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        private InputBinding? _bindingMask;

        internal readonly List<InputActionMap> Maps = new List<InputActionMap>();

        /// <summary>Only bindings that match it trigger actions; null lets every binding through.</summary>
        public InputBinding? bindingMask
        {
            get => _bindingMask;
            set
            {
                _bindingMask = value;
                foreach (var action in this) action.Refresh();
            }
        }

        public void Enable() => Maps.ForEach(m => m.Enable());

        public void Disable() => Maps.ForEach(m => m.Disable());

        /// <summary>Every action of every map, in the order they were added.</summary>
        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (var map in Maps.ToArray())
            foreach (var action in map.Actions.ToArray())
                yield return action;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
