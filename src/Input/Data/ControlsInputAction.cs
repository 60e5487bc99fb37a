/*
 * Builds the game's input bindings entirely in code and exposes them as typed groups of actions.
 * The constructor creates one InputActionAsset and adds six maps in a fixed order. Most actions go
 * through AddButton or AddValue, which both end in AddBindings, so the keyboard binding is added
 * before the gamepad one. Each map struct wraps one map and looks actions up by name on every
 * property read. bindingMask, Enable, Disable and Dispose all act on the one shared asset: a
 * caller picks the device through the mask, enables the whole asset or one map through a struct's
 * Get, and disposes the wrapper when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Data
{
    /// <summary>
    /// The game's input actions asset as the Input System's generated wrapper: six action maps built in
    /// code, each action with one binding in the "Keyboard" group (mouse included) and one in the
    /// "Gamepad" group; the device map's bindings belong to both groups, so the device can always be
    /// switched back. Value actions that the asset binds through a composite (arrow keys, axes) get one
    /// binding per group that carries the whole value.
    /// </summary>
    public class ControlsInputAction : IEnumerable<InputAction>, System.IDisposable
    {
        /// <summary>
        /// This group is written on every keyboard and mouse binding. A bindingMask naming it keeps
        /// those bindings and drops the gamepad ones.
        /// </summary>
        private const string KEYBOARD_GROUP = "Keyboard";
        /// <summary>
        /// This group is written on every gamepad binding. It is the counterpart of KEYBOARD_GROUP
        /// when building a mask.
        /// </summary>
        private const string GAMEPAD_GROUP = "Gamepad";
        /// <summary>Every hold action completes after one second held.</summary>
        private const string HOLD = "Hold(duration=1)";

        /// <summary>
        /// This single asset owns all six maps, and the map fields point into it. After Dispose
        /// destroys it, the wrapper and its map views are not to be used.
        /// </summary>
        private readonly InputActionAsset _asset;
        /// <summary>
        /// The maps are kept in fields so that the map properties need no lookup; only actions are
        /// looked up by name.
        /// </summary>
        private readonly InputActionMap _gameplayMap;
        private readonly InputActionMap _uiMap;
        private readonly InputActionMap _togglePanelsMap;
        private readonly InputActionMap _cheatMap;
        private readonly InputActionMap _equipmentShortcutsMap;
        private readonly InputActionMap _toggleDeviceMap;

        /// <summary>
        /// Each read makes a new struct over the same map, so actions read through two different
        /// reads are the same InputAction objects.
        /// </summary>
        public Gameplay_MapActions Gameplay_Map => new Gameplay_MapActions(_gameplayMap);
        public UI_MapActions UI_Map => new UI_MapActions(_uiMap);
        public Toggle_Panels_MapActions Toggle_Panels_Map => new Toggle_Panels_MapActions(_togglePanelsMap);
        public Cheat_MapActions Cheat_Map => new Cheat_MapActions(_cheatMap);
        public Equipment_Shortcuts_MapActions Equipment_Shortcuts_Map => new Equipment_Shortcuts_MapActions(_equipmentShortcutsMap);
        public Toggle_Device_MapActions Toggle_Device_Map => new Toggle_Device_MapActions(_toggleDeviceMap);

        /// <summary>
        /// Only bindings in the mask's group trigger actions; null lets both groups through.
        /// </summary>
        public InputBinding? bindingMask
        {
            // The asset applies its mask to every map. For example, new InputBinding { groups =
            // "Gamepad" } leaves only binding 1 of each action, and both Toggle_Device bindings
            // stay active because they belong to both groups.
            get => _asset.bindingMask;
            set => _asset.bindingMask = value;
        }

        /// <summary>
        /// The maps are added as Gameplay, UI, Toggle_Panels, Cheat, Equipment_Shortcuts and
        /// Toggle_Device, and enumeration visits their actions in that order.
        /// </summary>
        public ControlsInputAction()
        {
            // CreateInstance makes an asset that lives only in memory with no file behind it, and
            // it stays alive until Dispose destroys it.
            _asset = ScriptableObject.CreateInstance<InputActionAsset>();
            _asset.name = "ControlsInputAction";

            _gameplayMap = _asset.AddActionMap("Gameplay_Map");
            // As a Value action, this gives a Vector2 whose meaning follows the active group: a
            // screen position in pixels from the mouse, or a stick vector from -1 to 1 from the
            // gamepad.
            AddValue(_gameplayMap, "MousePosition", "<Mouse>/position", "<Gamepad>/rightStick");
            // Each direction is its own Button action on one key or one stick direction, so a
            // stick pushed diagonally can press two of them at the same time.
            AddButton(_gameplayMap, "Movement_Move_Forward", "<Keyboard>/w", "<Gamepad>/leftStick/up");
            AddButton(_gameplayMap, "Movement_Move_Backward", "<Keyboard>/s", "<Gamepad>/leftStick/down");
            AddButton(_gameplayMap, "Movement_Move_Left", "<Keyboard>/a", "<Gamepad>/leftStick/left");
            AddButton(_gameplayMap, "Movement_Move_Right", "<Keyboard>/d", "<Gamepad>/leftStick/right");
            AddButton(_gameplayMap, "Movement_Crouch", "<Keyboard>/c", "<Gamepad>/buttonEast");
            AddButton(_gameplayMap, "Movement_Sprint", "<Keyboard>/leftShift", "<Gamepad>/leftStickPress");
            AddButton(_gameplayMap, "Movement_Jump", "<Keyboard>/space", "<Gamepad>/buttonSouth");
            AddButton(_gameplayMap, "Movement_Walk", "<Keyboard>/leftCtrl", "<Gamepad>/rightStickPress");
            AddValue(_gameplayMap, "Movement_Lean", "<Keyboard>/q", "<Gamepad>/dpad/x");
            // Mouse delta and stick axis share these actions but differ in kind: a delta is
            // movement in pixels since the last update, while a stick axis is a position from -1
            // to 1.
            AddValue(_gameplayMap, "Mouse_Y", "<Mouse>/delta/y", "<Gamepad>/rightStick/y");
            AddValue(_gameplayMap, "Mouse_X", "<Mouse>/delta/x", "<Gamepad>/rightStick/x");
            AddValue(_gameplayMap, "Mouse_Scroll", "<Mouse>/scroll/y", "<Gamepad>/dpad/y");
            AddButton(_gameplayMap, "Interaction", "<Keyboard>/e", "<Gamepad>/buttonWest");
            // This action shares e and buttonWest with Interaction. A press performs Interaction
            // at once, and keeping it down also performs this action after the hold time.
            AddButton(_gameplayMap, "Interaction_Hold", "<Keyboard>/e", "<Gamepad>/buttonWest", HOLD);
            AddButton(_gameplayMap, "Interaction_Alternative", "<Keyboard>/f", "<Gamepad>/buttonNorth");
            AddButton(_gameplayMap, "Interaction_Alternative_Hold", "<Keyboard>/f", "<Gamepad>/buttonNorth", HOLD);
            AddButton(_gameplayMap, "Interaction_Use_Tool", "<Mouse>/leftButton", "<Gamepad>/rightTrigger");
            AddButton(_gameplayMap, "Interaction_Use_Tool_Hold", "<Mouse>/leftButton", "<Gamepad>/rightTrigger", HOLD);
            AddButton(_gameplayMap, "Toggle_Focus_Mode", "<Keyboard>/tab", "<Gamepad>/select");
            AddButton(_gameplayMap, "Combat_Aim", "<Mouse>/rightButton", "<Gamepad>/leftTrigger");
            // The left mouse button also drives both Use_Tool actions and Construction_Place, so a
            // single click reaches every enabled action that is bound to it.
            AddButton(_gameplayMap, "Combat_Aim_Shoot", "<Mouse>/leftButton", "<Gamepad>/rightTrigger");
            AddButton(_gameplayMap, "Construction_Cancel", "<Mouse>/rightButton", "<Gamepad>/buttonEast");
            AddButton(_gameplayMap, "Construction_Place", "<Mouse>/leftButton", "<Gamepad>/buttonSouth");
            AddValue(_gameplayMap, "Construction_Rotate", "<Mouse>/scroll/y", "<Gamepad>/dpad/x");
            AddButton(_gameplayMap, "Construction_Panel_Activation", "<Keyboard>/b", "<Gamepad>/dpad/up");
            AddButton(_gameplayMap, "Construction_Panel_Cancel", "<Keyboard>/escape", "<Gamepad>/buttonEast");
            AddButton(_gameplayMap, "Construction_Panel_Navigation", "<Keyboard>/tab", "<Gamepad>/rightShoulder");
            AddButton(_gameplayMap, "Large_Resource_Drop", "<Keyboard>/g", "<Gamepad>/dpad/down");
            // Unlike the gameplay buttons above it, this one needs the hold time, so a short tap
            // of v cancels without performing.
            AddButton(_gameplayMap, "Toggle_Construct_Mode", "<Keyboard>/v", "<Gamepad>/dpad/left", HOLD);

            // Several UI actions reuse gameplay keys such as e, enter, tab and escape. Which
            // action answers depends on which maps are enabled.
            _uiMap = _asset.AddActionMap("UI_Map");
            AddButton(_uiMap, "MouseLeftClick", "<Mouse>/leftButton", "<Gamepad>/buttonSouth");
            // Navigation reads a Vector2 from both the arrow keys and the left stick.
            AddValue(_uiMap, "Navigation", "<Keyboard>/arrowKeys", "<Gamepad>/leftStick");
            AddButton(_uiMap, "NavigationHold", "<Keyboard>/leftShift", "<Gamepad>/leftShoulder");
            AddButton(_uiMap, "ClosePanel", "<Keyboard>/escape", "<Gamepad>/start");
            AddButton(_uiMap, "Cancel", "<Keyboard>/backspace", "<Gamepad>/buttonEast");
            AddButton(_uiMap, "Submit", "<Keyboard>/enter", "<Gamepad>/buttonSouth");
            AddValue(_uiMap, "MouseScroll", "<Mouse>/scroll/y", "<Gamepad>/rightStick/y");
            AddButton(_uiMap, "Looting_Take", "<Keyboard>/e", "<Gamepad>/buttonWest");
            AddButton(_uiMap, "Looting_TakeAll", "<Keyboard>/r", "<Gamepad>/buttonNorth");
            // These three are Value actions on single keys. A key reads 1 while pressed and 0
            // otherwise, and a dpad axis reads from -1 to 1.
            AddValue(_uiMap, "Production_Tab", "<Keyboard>/tab", "<Gamepad>/rightShoulder");
            AddValue(_uiMap, "Production_Amount", "<Keyboard>/rightArrow", "<Gamepad>/dpad/x");
            AddValue(_uiMap, "Production_List", "<Keyboard>/downArrow", "<Gamepad>/dpad/y");
            AddButton(_uiMap, "Production_Craft", "<Keyboard>/space", "<Gamepad>/buttonWest");
            AddButton(_uiMap, "Trade_Submit", "<Keyboard>/enter", "<Gamepad>/buttonSouth");
            AddButton(_uiMap, "Trade_Equalize", "<Keyboard>/q", "<Gamepad>/buttonNorth");
            AddButton(_uiMap, "Assign_Player_House", "<Keyboard>/h", "<Gamepad>/buttonNorth", HOLD);
            // anyKey matches any keyboard key, so any key press performs this action while the UI
            // map is enabled.
            AddButton(_uiMap, "Complete_Loading", "<Keyboard>/anyKey", "<Gamepad>/buttonSouth");

            // escape and start are also bound to the UI map's ClosePanel, so with both maps
            // enabled one press performs both actions.
            _togglePanelsMap = _asset.AddActionMap("Toggle_Panels_Map");
            AddButton(_togglePanelsMap, "Toggle_Gameplay_Menu", "<Keyboard>/escape", "<Gamepad>/start");
            AddButton(_togglePanelsMap, "Toggle_Player_Panel", "<Keyboard>/i", "<Gamepad>/select");

            _cheatMap = _asset.AddActionMap("Cheat_Map");
            AddButton(_cheatMap, "Toggle_Console", "<Keyboard>/backquote", "<Gamepad>/leftStickPress");
            AddButton(_cheatMap, "Console_Enter", "<Keyboard>/enter", "<Gamepad>/buttonSouth");
            AddButton(_cheatMap, "Toggle_UI_Visibility", "<Keyboard>/f1", "<Gamepad>/rightStickPress");

            // Shortcuts 1 to 8 follow the number keys. On the gamepad they use the four dpad
            // directions, then the shoulders, then the triggers.
            _equipmentShortcutsMap = _asset.AddActionMap("Equipment_Shortcuts_Map");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_1", "<Keyboard>/1", "<Gamepad>/dpad/up");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_2", "<Keyboard>/2", "<Gamepad>/dpad/right");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_3", "<Keyboard>/3", "<Gamepad>/dpad/down");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_4", "<Keyboard>/4", "<Gamepad>/dpad/left");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_5", "<Keyboard>/5", "<Gamepad>/leftShoulder");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_6", "<Keyboard>/6", "<Gamepad>/rightShoulder");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_7", "<Keyboard>/7", "<Gamepad>/leftTrigger");
            AddButton(_equipmentShortcutsMap, "Equipment_Shortcut_8", "<Keyboard>/8", "<Gamepad>/rightTrigger");

            // A gamepad button calls for the gamepad and a key for the keyboard; each binding is in both
            // groups so that it is heard whichever group the mask keeps.
            _toggleDeviceMap = _asset.AddActionMap("Toggle_Device_Map");
            // Both device actions use the hold time: holding start for one second performs
            // ListenGamepad, and holding any key for one second performs ListenKeyboard.
            _toggleDeviceMap.AddAction("ListenGamepad", InputActionType.Button, interactions: HOLD)
                .AddBinding("<Gamepad>/start", groups: KEYBOARD_GROUP + ";" + GAMEPAD_GROUP);
            _toggleDeviceMap.AddAction("ListenKeyboard", InputActionType.Button, interactions: HOLD)
                .AddBinding("<Keyboard>/anyKey", groups: KEYBOARD_GROUP + ";" + GAMEPAD_GROUP);
        }

        /// <summary>
        /// Enables all six maps.
        /// </summary>
        public void Enable()
        {
            // This enables every map at once, Cheat_Map and Toggle_Device_Map included. To enable
            // only some maps, call Enable on the map returned by a struct's Get.
            _asset.Enable();
        }

        /// <summary>
        /// Disables all six maps, cancelling the actions in progress.
        /// </summary>
        public void Disable()
        {
            _asset.Disable();
        }

        /// <summary>
        /// Destroys the asset built for this wrapper.
        /// </summary>
        public void Dispose()
        {
            // Object here is UnityEngine.Object because System is not imported. Destroy takes
            // effect at the end of the frame, not at once.
            Object.Destroy(_asset);
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            // Actions are yielded map by map, each map in the order its actions were added, so
            // MousePosition comes first and ListenKeyboard last.
            return _asset.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// p_interactions is passed to the action unchanged, so HOLD makes it a hold action and
        /// null leaves the default press behaviour.
        /// </summary>
        private static void AddButton(InputActionMap p_map, string p_name, string p_keyboardPath, string p_gamepadPath,
            string p_interactions = null)
        {
            AddBindings(p_map.AddAction(p_name, InputActionType.Button, interactions: p_interactions), p_keyboardPath,
                p_gamepadPath);
        }

        /// <summary>
        /// Value actions get no interactions, so they perform on each change of their control while
        /// it is actuated, not only on a press.
        /// </summary>
        private static void AddValue(InputActionMap p_map, string p_name, string p_keyboardPath, string p_gamepadPath)
        {
            AddBindings(p_map.AddAction(p_name, InputActionType.Value), p_keyboardPath, p_gamepadPath);
        }

        /// <summary>
        /// The keyboard binding is added first, so for every action built here bindings[0] is the
        /// keyboard or mouse path and bindings[1] is the gamepad path.
        /// </summary>
        private static void AddBindings(InputAction p_action, string p_keyboardPath, string p_gamepadPath)
        {
            p_action.AddBinding(p_keyboardPath, groups: KEYBOARD_GROUP);
            p_action.AddBinding(p_gamepadPath, groups: GAMEPAD_GROUP);
        }

        /// <summary>
        /// This is a thin view over the gameplay map. Each property looks its action up on every
        /// read, and the true argument makes an unknown name throw instead of returning null.
        /// </summary>
        public struct Gameplay_MapActions
        {
            private readonly InputActionMap _map;

            /// <summary>
            /// The constructor is internal, so other assemblies get these views only through the
            /// map properties.
            /// </summary>
            internal Gameplay_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction MousePosition => _map.FindAction("MousePosition", true);
            public InputAction Movement_Move_Forward => _map.FindAction("Movement_Move_Forward", true);
            public InputAction Movement_Move_Backward => _map.FindAction("Movement_Move_Backward", true);
            public InputAction Movement_Move_Left => _map.FindAction("Movement_Move_Left", true);
            public InputAction Movement_Move_Right => _map.FindAction("Movement_Move_Right", true);
            public InputAction Movement_Crouch => _map.FindAction("Movement_Crouch", true);
            public InputAction Movement_Sprint => _map.FindAction("Movement_Sprint", true);
            public InputAction Movement_Jump => _map.FindAction("Movement_Jump", true);
            public InputAction Movement_Walk => _map.FindAction("Movement_Walk", true);
            public InputAction Movement_Lean => _map.FindAction("Movement_Lean", true);
            public InputAction Mouse_Y => _map.FindAction("Mouse_Y", true);
            public InputAction Mouse_X => _map.FindAction("Mouse_X", true);
            public InputAction Mouse_Scroll => _map.FindAction("Mouse_Scroll", true);
            public InputAction Interaction => _map.FindAction("Interaction", true);
            public InputAction Interaction_Hold => _map.FindAction("Interaction_Hold", true);
            public InputAction Interaction_Alternative => _map.FindAction("Interaction_Alternative", true);
            public InputAction Interaction_Alternative_Hold => _map.FindAction("Interaction_Alternative_Hold", true);
            public InputAction Interaction_Use_Tool => _map.FindAction("Interaction_Use_Tool", true);
            public InputAction Interaction_Use_Tool_Hold => _map.FindAction("Interaction_Use_Tool_Hold", true);
            public InputAction Toggle_Focus_Mode => _map.FindAction("Toggle_Focus_Mode", true);
            public InputAction Combat_Aim => _map.FindAction("Combat_Aim", true);
            public InputAction Combat_Aim_Shoot => _map.FindAction("Combat_Aim_Shoot", true);
            public InputAction Construction_Cancel => _map.FindAction("Construction_Cancel", true);
            public InputAction Construction_Place => _map.FindAction("Construction_Place", true);
            public InputAction Construction_Rotate => _map.FindAction("Construction_Rotate", true);
            public InputAction Construction_Panel_Activation => _map.FindAction("Construction_Panel_Activation", true);
            public InputAction Construction_Panel_Cancel => _map.FindAction("Construction_Panel_Cancel", true);
            public InputAction Construction_Panel_Navigation => _map.FindAction("Construction_Panel_Navigation", true);
            public InputAction Large_Resource_Drop => _map.FindAction("Large_Resource_Drop", true);
            public InputAction Toggle_Construct_Mode => _map.FindAction("Toggle_Construct_Mode", true);

            /// <summary>
            /// Returns the map itself, for example to enable or disable the gameplay map alone.
            /// </summary>
            public InputActionMap Get()
            {
                return _map;
            }
        }

        /// <summary>
        /// Works the same way as Gameplay_MapActions, over the UI map.
        /// </summary>
        public struct UI_MapActions
        {
            private readonly InputActionMap _map;

            internal UI_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction MouseLeftClick => _map.FindAction("MouseLeftClick", true);
            public InputAction Navigation => _map.FindAction("Navigation", true);
            public InputAction NavigationHold => _map.FindAction("NavigationHold", true);
            public InputAction ClosePanel => _map.FindAction("ClosePanel", true);
            public InputAction Cancel => _map.FindAction("Cancel", true);
            public InputAction Submit => _map.FindAction("Submit", true);
            public InputAction MouseScroll => _map.FindAction("MouseScroll", true);
            public InputAction Looting_Take => _map.FindAction("Looting_Take", true);
            public InputAction Looting_TakeAll => _map.FindAction("Looting_TakeAll", true);
            public InputAction Production_Tab => _map.FindAction("Production_Tab", true);
            public InputAction Production_Amount => _map.FindAction("Production_Amount", true);
            public InputAction Production_List => _map.FindAction("Production_List", true);
            public InputAction Production_Craft => _map.FindAction("Production_Craft", true);
            public InputAction Trade_Submit => _map.FindAction("Trade_Submit", true);
            public InputAction Trade_Equalize => _map.FindAction("Trade_Equalize", true);
            public InputAction Assign_Player_House => _map.FindAction("Assign_Player_House", true);
            public InputAction Complete_Loading => _map.FindAction("Complete_Loading", true);

            public InputActionMap Get()
            {
                return _map;
            }
        }

        /// <summary>
        /// Works the same way, over the panel toggle map, with its two actions.
        /// </summary>
        public struct Toggle_Panels_MapActions
        {
            private readonly InputActionMap _map;

            internal Toggle_Panels_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction Toggle_Gameplay_Menu => _map.FindAction("Toggle_Gameplay_Menu", true);
            public InputAction Toggle_Player_Panel => _map.FindAction("Toggle_Player_Panel", true);

            public InputActionMap Get()
            {
                return _map;
            }
        }

        /// <summary>
        /// Works the same way, over the cheat map, with its three actions.
        /// </summary>
        public struct Cheat_MapActions
        {
            private readonly InputActionMap _map;

            internal Cheat_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction Toggle_Console => _map.FindAction("Toggle_Console", true);
            public InputAction Console_Enter => _map.FindAction("Console_Enter", true);
            public InputAction Toggle_UI_Visibility => _map.FindAction("Toggle_UI_Visibility", true);

            public InputActionMap Get()
            {
                return _map;
            }
        }

        /// <summary>
        /// Works the same way, over the map of the eight equipment shortcuts.
        /// </summary>
        public struct Equipment_Shortcuts_MapActions
        {
            private readonly InputActionMap _map;

            internal Equipment_Shortcuts_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction Equipment_Shortcut_1 => _map.FindAction("Equipment_Shortcut_1", true);
            public InputAction Equipment_Shortcut_2 => _map.FindAction("Equipment_Shortcut_2", true);
            public InputAction Equipment_Shortcut_3 => _map.FindAction("Equipment_Shortcut_3", true);
            public InputAction Equipment_Shortcut_4 => _map.FindAction("Equipment_Shortcut_4", true);
            public InputAction Equipment_Shortcut_5 => _map.FindAction("Equipment_Shortcut_5", true);
            public InputAction Equipment_Shortcut_6 => _map.FindAction("Equipment_Shortcut_6", true);
            public InputAction Equipment_Shortcut_7 => _map.FindAction("Equipment_Shortcut_7", true);
            public InputAction Equipment_Shortcut_8 => _map.FindAction("Equipment_Shortcut_8", true);

            public InputActionMap Get()
            {
                return _map;
            }
        }

        /// <summary>
        /// Works the same way, over the device map. Its actions stay heard whatever the mask keeps,
        /// because their bindings belong to both groups.
        /// </summary>
        public struct Toggle_Device_MapActions
        {
            private readonly InputActionMap _map;

            internal Toggle_Device_MapActions(InputActionMap p_map)
            {
                _map = p_map;
            }

            public InputAction ListenGamepad => _map.FindAction("ListenGamepad", true);
            public InputAction ListenKeyboard => _map.FindAction("ListenKeyboard", true);

            public InputActionMap Get()
            {
                return _map;
            }
        }
    }
}
