/*
 * Turns two hold actions from the device-toggle map into a single device-switch event. When a hold
 * on the gamepad listener completes, OnToggleDevice is raised with Gamepad. When a hold on the
 * keyboard listener completes, it is raised with KeyboardAndMouse.
 */
using System;
using ElleLia.Core.Input.Data;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public class ChangeDeviceInputController
    {
        private readonly HoldInputController _toggleGamepadInput;
        private readonly HoldInputController _toggleKeyboardInput;

        /// <summary>
        /// Raised only when a hold is performed, not when it starts or is canceled.
        /// </summary>
        public event Action<InputDeviceType> OnToggleDevice;

        public ChangeDeviceInputController(ControlsInputAction.Toggle_Device_MapActions p_inputActionMap)
        {
            _toggleGamepadInput = new HoldInputController(p_inputActionMap.ListenGamepad);
            _toggleKeyboardInput = new HoldInputController(p_inputActionMap.ListenKeyboard);

            _toggleGamepadInput.OnPerformed += () => OnToggleDevice?.Invoke(InputDeviceType.Gamepad); 
            _toggleKeyboardInput.OnPerformed += () => OnToggleDevice?.Invoke(InputDeviceType.KeyboardAndMouse); 
        }
    }
}
