// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (Unity Input System, not rebuilt):
// only GetBindingDisplayString. A control's display name is made from its path: "<Mouse>/leftButton"
// shows as "Left Button", "<Keyboard>/escape" as "Escape".
using System.Linq;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        /// <summary>
        /// The display names of the action's bindings in the group (or, without a group, those that pass
        /// the binding mask), joined by " | "; prefixed with "Hold " for a Hold action unless
        /// DontIncludeInteractions is set.
        /// </summary>
        public static string GetBindingDisplayString(this InputAction action,
            InputBinding.DisplayStringOptions options = default, string group = null)
        {
            var text = string.Join(" | ", action.Bindings
                .Where(b => group != null ? b.InGroup(group) : action.PassesMask(b))
                .Select(b => DisplayName(b.Path)));

            var withInteractions = (options & InputBinding.DisplayStringOptions.DontIncludeInteractions) == 0;
            return withInteractions && action.HoldDuration >= 0f && text.Length > 0 ? "Hold " + text : text;
        }

        private static string DisplayName(string p_path)
        {
            // Drops the "<Device>" part and turns each camelCase step into capitalised words.
            var steps = p_path.Split('/').Where(s => !s.StartsWith("<"));
            var text = new StringBuilder();
            foreach (var c in string.Join(" ", steps))
            {
                if (char.IsUpper(c) && text.Length > 0 && text[text.Length - 1] != ' ') text.Append(' ');
                text.Append(text.Length == 0 || text[text.Length - 1] == ' ' ? char.ToUpperInvariant(c) : c);
            }

            return text.ToString();
        }
    }
}
