/*
 * Wraps one InputAction and re-exposes its started, canceled and performed phases as parameterless
 * C# events. A further performed event passes the raw callback context, so callers need not
 * subscribe to the InputAction callbacks themselves.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace ElleLia.Core.Input.Logic
{
    public class InputController
    {
        public InputAction Action { get; }

        /// <summary>
        /// Human-readable text of the action's bindings without interaction names, suited for key
        /// hints.
        /// </summary>
        public string ActionName => Action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions);

        public event Action OnStarted;
        public event Action OnCanceled;
        public event Action OnPerformed;
        public event Action<InputAction.CallbackContext> OnPerformedWithContext;

        internal InputController(InputAction p_action)
        {
            Action = p_action;

            p_action.started += _ => OnStarted?.Invoke();

            p_action.canceled += _ => OnCanceled?.Invoke();

            p_action.performed += _ => OnPerformed?.Invoke();

            p_action.performed += context => OnPerformedWithContext?.Invoke(context);
        }
    }
}
