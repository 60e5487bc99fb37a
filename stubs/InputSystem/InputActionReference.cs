// Stand-in for UnityEngine.InputSystem.InputActionReference (Unity Input System, not rebuilt): an asset
// that points at one action. The stand-in holds the action itself.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action => _action;

        /// <summary>A reference to the action; src never calls it, tests and the host make references with it.</summary>
        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference._action = action;
            reference.name = action?.name;
            return reference;
        }
    }
}
