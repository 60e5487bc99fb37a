using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    /// <summary>
    /// Raised through OnToggleDeviceType when the player switches between gamepad and keyboard with
    /// mouse.
    /// </summary>
    public enum InputDeviceType
    {
        Gamepad,
        KeyboardAndMouse,
    }
    
    /// <summary>
    /// Bit flags, so layouts can be combined; All equals 1+2+4+8+16+32 = 63.
    /// </summary>
    [System.Flags]
    public enum InputLayout
    {
        None = 0,
        Gameplay = 1 << 0,
        UI = 1 << 1,
        SwitchDevice = 1 << 2,
        Cheat = 1 << 3,
        TogglePanels = 1 << 4,
        EquipmentShortcuts = 1 << 5,
        /// <summary>
        /// Add any new layout here too, or All will not enable it.
        /// </summary>
        All = Gameplay | UI | SwitchDevice | Cheat | TogglePanels | EquipmentShortcuts,
    }
    
    /// <summary>
    /// Handles all events in input system.
    /// Controls input layers, layouts, device type and behaviour according to current unity state.
    /// </summary>
    public interface IInputSceneManager : ILogicManager<ISceneContainer>, IDisposeElement, ITickElement
    {
        GameplayInputLayout GameplayInputLayout { get; }
        UiInputLayout UiInputLayout { get; }
        TogglePanelsInputLayout TogglePanelsInputLayout { get; }
        CheatInputLayout CheatInputLayout { get; }
        EquipmentShortcutsInputLayout EquipmentShortcutsInputLayout { get; }
        
        /// <summary>
        /// Raised with true or false when UI input is turned on or off.
        /// </summary>
        event BoolDelegate EnableUiInput;
        event System.Action<InputDeviceType> OnToggleDeviceType;

        /// <summary>
        /// Fires a signal when the input is disabled.
        /// </summary>
        void DisableInput();
        
        /// <summary>
        /// Fires a signal when the input is enabled.
        /// </summary>
        void EnableInput();

        /// <summary>
        /// Can be passed several flags combined; what it reports for a mix depends on the
        /// implementation.
        /// </summary>
        bool IsLayoutEnabled(InputLayout p_layout);
        void EnableLayout(InputLayout p_layout);
        void DisableLayout(InputLayout p_layout);
        InputLayout GetEnabledLayout();
        /// <summary>
        /// Returns the action from this manager's own input asset, not the one in the reference's
        /// asset.
        /// </summary>
        InputAction GetInputAction(InputActionReference p_inputActionReference);
    }
}
