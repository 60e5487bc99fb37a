/*
 * Adds hold-progress reporting to a press controller. Every instance sits in a static list that
 * the scene manager walks each frame. Tick raises OnHoldProgress with the completion fraction
 * while the action is in progress.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace ElleLia.Core.Input.Logic
{
    public class HoldInputController : InputController
    {
        internal static List<HoldInputController> HoldInputsInstances;

        public float CurrentHoldProgress => Action.GetTimeoutCompletionPercentage();

        public event Action<float> OnHoldProgress;

        internal HoldInputController(InputAction p_action) : base(p_action)
        {
            HoldInputsInstances.Add(this);

            // Reports 0 on cancel so a progress display drops back to empty.
            OnCanceled += () => OnHoldProgress?.Invoke(0);
        }

        internal void Dispose()
        {
            HoldInputsInstances.Remove(this);
        }

        internal void Tick()
        {
            if(Action.IsInProgress())
                OnHoldProgress?.Invoke(Action.GetTimeoutCompletionPercentage());
        }
    }
}
