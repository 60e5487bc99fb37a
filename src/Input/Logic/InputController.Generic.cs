/*
 * Generic press controller for actions that carry a value, such as a float axis or a Vector2
 * position. Each phase event receives the value read from the callback context at that phase.
 * Value reads the action's current value on demand.
 */
using System;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    public class InputController<T> where T : struct
    {
        public InputAction Action { get; }

        public T Value => Action.ReadValue<T>();

        public event Action<T> OnStarted;
        public event Action<T> OnCanceled;
        public event Action<T> OnPerformed;
        public event Action<InputAction.CallbackContext> OnPerformedWithContext;

        internal InputController(InputAction p_action)
        {
            Action = p_action;

            p_action.started += context =>
                OnStarted?.Invoke(context.ReadValue<T>());

            p_action.canceled += context =>
                OnCanceled?.Invoke(context.ReadValue<T>());

            p_action.performed += context =>
                OnPerformed?.Invoke(context.ReadValue<T>());

            p_action.performed += context =>
                OnPerformedWithContext?.Invoke(context);
        }
    }
}
