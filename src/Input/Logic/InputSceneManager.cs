/*
 * Owns the generated input actions asset for a scene and decides which of its action maps are
 * active. The constructor builds one layout wrapper per map, hooks device switching, applies the
 * starting flags and enables input. EnableLayout, DisableLayout, EnableInput and DisableInput then
 * change state and call RefreshLayout to sync the maps with the flags. TickElement drives hold
 * progress for every registered hold controller and can swap the UI and gameplay maps each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Input.Data;
using ElleLia.Helpers;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using Zenject;

namespace ElleLia.Core.Input.Logic
{
    public class InputSceneManager : LogicManager<ISceneContainer>, IInputSceneManager
    {
        private readonly ControlsInputAction _inputAction;
        private readonly IInputLayout[] _inputLayouts;
        private readonly bool _toggleBetweenUiAndGameplay;
        
        
        private readonly ChangeDeviceInputController _changeDeviceInputController;
        internal InputLayout DisabledInputLayout { get; set; }
        /// <summary>
        /// Bit flags of the layouts that should be active. RefreshLayout enables a map when its
        /// layout's bit is set here.
        /// </summary>
        internal InputLayout EnableInputLayout { get; set; }
        
        public GameplayInputLayout GameplayInputLayout { get; }
        public UiInputLayout UiInputLayout { get; }
        public TogglePanelsInputLayout TogglePanelsInputLayout { get; }
        public CheatInputLayout CheatInputLayout { get; }
        public EquipmentShortcutsInputLayout EquipmentShortcutsInputLayout { get; }
        
        public event BoolDelegate EnableUiInput;
        public event Action<InputDeviceType> OnToggleDeviceType;
        
        /// <summary>
        /// Master switch: while false, RefreshLayout disables the whole asset and TickElement
        /// returns at once.
        /// </summary>
        private bool _isInputEnable;
        private InputDeviceType _currentDeviceType;

        public InputSceneManager(ISceneContainer p_container, InputLayout p_enabledInputLayouts,
            bool p_toggleBetweenUiAndGameplay) : base(p_container)
        {
            // Must come before the layout constructors, because each HoldInputController adds
            // itself to this list. Creating a new list also drops entries left by an earlier
            // manager.
            HoldInputController.HoldInputsInstances = new List<HoldInputController>();
            
            _toggleBetweenUiAndGameplay = p_toggleBetweenUiAndGameplay;

            _inputAction = new ControlsInputAction();
            // Enables every map at first. EnableInput below then disables the maps whose flags are
            // not set.
            _inputAction.Enable();

            GameplayInputLayout = new GameplayInputLayout(_inputAction.Gameplay_Map);
            UiInputLayout = new UiInputLayout(_inputAction.UI_Map);
            TogglePanelsInputLayout = new TogglePanelsInputLayout(_inputAction.Toggle_Panels_Map);
            CheatInputLayout = new CheatInputLayout(_inputAction.Cheat_Map);
            EquipmentShortcutsInputLayout= new EquipmentShortcutsInputLayout(_inputAction.Equipment_Shortcuts_Map);

            _inputLayouts = new IInputLayout[]
            {
                GameplayInputLayout,
                UiInputLayout,
                TogglePanelsInputLayout,
                CheatInputLayout,
                EquipmentShortcutsInputLayout
            };

            _changeDeviceInputController = new ChangeDeviceInputController(_inputAction.Toggle_Device_Map);
            _changeDeviceInputController.OnToggleDevice += ToggleDevices;

            // Applies the keyboard binding group before any toggle hold happens. The log line
            // still shows _currentDeviceType at its default value.
            ToggleDevices(InputDeviceType.KeyboardAndMouse);

            EnableInputLayout = p_enabledInputLayouts;
            DisabledInputLayout = InputLayout.None;
            
            EnableInput();

            InitializeDebug();
        }

        public void DisposeElement()
        {
            foreach (var inputLayout in _inputLayouts)
                inputLayout.Dispose();

            _inputAction.Disable();
            _inputAction.Dispose();
            _changeDeviceInputController.OnToggleDevice -= ToggleDevices;

            DisposeDebug();
        }

        public void TickElement()
        {
            // With input off, hold progress is not reported and the UI/gameplay swap is skipped.
            if (!_isInputEnable)
                return;


            for (int c = 0; c < HoldInputController.HoldInputsInstances.Count; c++)
                HoldInputController.HoldInputsInstances[c].Tick();

            if(_toggleBetweenUiAndGameplay)
                ToggleUiLayout(!EnableUiInput.InvokeAllMembers(BoolDelegateOperation.AND));
            
            SendData();
        }

        public InputLayout GetEnabledLayout()
        {
            return EnableInputLayout;
        }

        public bool IsLayoutEnabled(InputLayout p_layout)
        {
            // Matches by exact equality, so a combined value such as UI|Gameplay matches no layout
            // and logs an error.
            var layout = _inputLayouts.FirstOrDefault(x => x.Layout == p_layout);
            if (layout == null)
            {
                Debug.LogError($"Failed to find \"{p_layout}\" input layout");
                return false;
            }

            // Returns the map's actual state, which the per-frame swap can make differ from the
            // flags.
            return layout.ActionMap.enabled;
        }

        public void DisableInput()
        {
            _isInputEnable = false;
           RefreshLayout();
        }

        public void EnableInput()
        {
            _isInputEnable = true;
            RefreshLayout();
        }

        public InputAction GetInputAction(InputActionReference p_inputActionReference)
        {
            // Finds the action in this asset whose id equals the referenced action's id, or
            // returns null when none does.
            return _inputAction.FirstOrDefault(action => action.id == p_inputActionReference.action.id);
        }
        
        private void ToggleUiLayout(bool p_mode)
        {
            if (p_mode)
            {
                // Example: with flags Gameplay|UI and p_mode true, the UI map is enabled and the
                // gameplay map disabled. With flags Gameplay only, UI stays off and gameplay is
                // still disabled.
                if ((EnableInputLayout & InputLayout.UI) != 0 && !UiInputLayout.ActionMap.enabled)
                    UiInputLayout.ActionMap.Enable();
                
                if (GameplayInputLayout.ActionMap.enabled)
                    GameplayInputLayout.ActionMap.Disable();
            }
            else
            {
                if ((EnableInputLayout & InputLayout.Gameplay) != 0 && !GameplayInputLayout.ActionMap.enabled)
                    GameplayInputLayout.ActionMap.Enable();
                
                if (UiInputLayout.ActionMap.enabled)
                    UiInputLayout.ActionMap.Disable();
            }
        }
        
        public void EnableLayout(InputLayout p_layout)
        {
            // Returns early only when every bit of p_layout is already set. A partial overlap
            // still adds the missing bits.
            if ((EnableInputLayout & p_layout) == p_layout)
                return;

            EnableInputLayout |= p_layout;
            RefreshLayout();
        }
        
        public void DisableLayout(InputLayout p_layout)
        {
            // Returns early only when no bit of p_layout is set. Otherwise all of its bits are
            // cleared.
            if ((EnableInputLayout & p_layout) == 0)
                return;
            
            EnableInputLayout &= ~p_layout;
            RefreshLayout();
        }

        internal void RefreshLayout()
        {
            if (!_isInputEnable)
            {
                _inputAction.Disable();
                return;
            }

            // The device map has no layout flag, so it is switched back on with the input.
            _inputAction.Toggle_Device_Map.Get().Enable();

            foreach (var inputLayout in _inputLayouts)
            {
                // Any shared bit counts. The enabled checks skip redundant Enable and Disable
                // calls.
                if ((EnableInputLayout & inputLayout.Layout) != 0)
                {
                    if(!inputLayout.ActionMap.enabled)
                        inputLayout.ActionMap.Enable();
                }
                else
                {
                    if (inputLayout.ActionMap.enabled)
                        inputLayout.ActionMap.Disable();
                }
            }
        }

        private void ToggleDevices(InputDeviceType p_deviceType)
        {
            if (p_deviceType == InputDeviceType.Gamepad)
                _inputAction.bindingMask = InputBinding.MaskByGroup("Gamepad");
            
            else
                _inputAction.bindingMask = InputBinding.MaskByGroup("Keyboard");

            foreach (var device in InputSystem.devices)
            {
                InputSystem.EnableDevice(device);
            }
            
            Debug.Log($"Toggled device from {_currentDeviceType} to {p_deviceType}");
            _currentDeviceType = p_deviceType;
            OnToggleDeviceType?.Invoke(p_deviceType);
        }

        private void InitializeDebug()
        {
        }

        private void DisposeDebug()
        {
        }
        
        private void SendData()
        {
        }
    }
}
