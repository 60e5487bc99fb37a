/*
 * Wraps the panel-toggle map and exposes the gameplay-menu and player-panel toggles as press
 * controllers. The manager switches the map through ActionMap under the TogglePanels flag.
 */
using ElleLia.Core.Input.Data;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public class TogglePanelsInputLayout : IInputLayout
    {
        public InputController ToggleGameplayMenu { get; }
        public InputController TogglePlayerPanel { get; }

        public InputLayout Layout => InputLayout.TogglePanels;

        public InputActionMap ActionMap { get; }

        public TogglePanelsInputLayout(ControlsInputAction.Toggle_Panels_MapActions p_actionsMap)
        {
            ActionMap = p_actionsMap.Get();

            ToggleGameplayMenu = new InputController(p_actionsMap.Toggle_Gameplay_Menu);
            TogglePlayerPanel = new InputController(p_actionsMap.Toggle_Player_Panel);
        }

        /// <summary>
        /// No hold controllers here, so nothing leaves the shared tick list.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
