/*
 * Exposes the eight equipment shortcut actions of one action map as press controllers, one per
 * slot, so callers subscribe to a slot's events rather than to the raw action. The scene input
 * manager switches the map on and off as a whole through ActionMap and the EquipmentShortcuts
 * flag.
 */
using ElleLia.Core.Input.Data;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public class EquipmentShortcutsInputLayout : IInputLayout
    {
        public InputController EquipmentShortcut8 { get; }
        public InputController EquipmentShortcut7 { get; }
        public InputController EquipmentShortcut6 { get; }
        public InputController EquipmentShortcut5 { get; }
        public InputController EquipmentShortcut4 { get; }
        public InputController EquipmentShortcut3 { get; }
        public InputController EquipmentShortcut2 { get; }
        public InputController EquipmentShortcut1 { get; }

        public InputLayout Layout => InputLayout.EquipmentShortcuts;

        public InputActionMap ActionMap { get; }


        public EquipmentShortcutsInputLayout(ControlsInputAction.Equipment_Shortcuts_MapActions p_actionsMap)
        {
            // Kept so the manager can enable or disable every shortcut at once instead of action
            // by action.
            ActionMap = p_actionsMap.Get();

            EquipmentShortcut8 = new InputController(p_actionsMap.Equipment_Shortcut_8);
            EquipmentShortcut7 = new InputController(p_actionsMap.Equipment_Shortcut_7);
            EquipmentShortcut6 = new InputController(p_actionsMap.Equipment_Shortcut_6);
            EquipmentShortcut5 = new InputController(p_actionsMap.Equipment_Shortcut_5);
            EquipmentShortcut4 = new InputController(p_actionsMap.Equipment_Shortcut_4);
            EquipmentShortcut3 = new InputController(p_actionsMap.Equipment_Shortcut_3);
            EquipmentShortcut2 = new InputController(p_actionsMap.Equipment_Shortcut_2);
            EquipmentShortcut1 = new InputController(p_actionsMap.Equipment_Shortcut_1);
        }

        /// <summary>
        /// Empty because no hold controllers are created here, so nothing sits in the shared tick
        /// list.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
