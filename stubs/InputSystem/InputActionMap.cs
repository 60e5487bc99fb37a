// Stand-in for UnityEngine.InputSystem.InputActionMap (Unity Input System, not rebuilt): a named group
// of actions enabled and disabled together. Disabling cancels the actions in progress, as the Input
// System does.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        private bool _enabled;

        internal readonly List<InputAction> Actions = new List<InputAction>();
        /// <summary>The asset that holds the map, whose binding mask applies to its actions.</summary>
        internal readonly InputActionAsset Asset;

        internal readonly string Name;
        public bool enabled => _enabled;

        internal InputActionMap(InputActionAsset p_asset, string p_name)
        {
            Asset = p_asset;
            Name = p_name;
        }

        public void Enable() => _enabled = true;

        public void Disable()
        {
            if (!_enabled) return;
            _enabled = false;
            foreach (var action in Actions.ToArray()) action.Refresh();
        }

        /// <summary>The action of that name or id; null, or an exception if asked, when there is none.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var found = Actions.Find(a => a.name == actionNameOrId || a.id.ToString() == actionNameOrId);
            if (found == null && throwIfNotFound)
                throw new System.ArgumentException($"No action '{actionNameOrId}' in map '{Name}'", nameof(actionNameOrId));
            return found;
        }
    }
}
