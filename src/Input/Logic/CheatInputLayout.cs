/*
 * Wraps the cheat action map so callers can subscribe to the console toggle, console submit and
 * UI-visibility actions. The scene input manager enables or disables the whole map through
 * ActionMap when the Cheat flag is set or cleared.
 */
using ElleLia.Core.Input.Data;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public class CheatInputLayout : IInputLayout
    {
        public InputController ToggleConsole { get; }
        public InputController ConsoleEnter { get; }
        
        public InputController ToggleUiVisibility { get; }


        public InputLayout Layout => InputLayout.Cheat;
        public InputActionMap ActionMap { get; }

        public CheatInputLayout(ControlsInputAction.Cheat_MapActions p_actionsMap)
        {
            ActionMap = p_actionsMap.Get();
            
            ToggleConsole = new InputController(p_actionsMap.Toggle_Console);
            ConsoleEnter = new InputController(p_actionsMap.Console_Enter);
            ToggleUiVisibility = new InputController(p_actionsMap.Toggle_UI_Visibility);
        }

        /// <summary>
        /// Left empty because this layout creates no hold controllers, so nothing needs to leave
        /// the shared tick list.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
