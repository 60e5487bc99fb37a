// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (Unity Input System, not rebuilt): the
// calls that build an asset in code (maps, actions with their interactions, bindings with their groups).
// Of the interactions only "Hold" and "Hold(duration=N)" mean something to the stand-in.
namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(asset, name);
            asset.Maps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default,
            string interactions = null)
        {
            var action = new InputAction(map, name, type, interactions);
            map.Actions.Add(action);
            return action;
        }

        /// <summary>Adds a binding to the control path in the binding groups, separated by ';'.</summary>
        public static void AddBinding(this InputAction action, string path, string groups = null)
        {
            action.Bindings.Add(new InputBinding { Path = path, groups = groups });
        }
    }
}
