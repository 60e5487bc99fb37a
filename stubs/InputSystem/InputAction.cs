// Stand-in for UnityEngine.InputSystem.InputAction (Unity Input System, not rebuilt): an action of a map
// with its bindings, its started, performed and canceled callbacks and its current value. Nothing reads
// real devices: the host presses and releases an action on a binding group through HostInput. A
// callback fires only while the action's map is enabled and the pressed binding passes the asset's
// binding mask. A Hold interaction starts on press, counts unscaled time held each frame step, performs
// when the hold duration is reached and cancels on release.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value = 0,
        Button = 1
    }

    public sealed class InputAction
    {
        /// <summary>The Input System's default hold time, used by a "Hold" without a duration.</summary>
        private const float DEFAULT_HOLD_TIME = 0.4f;

        private static readonly List<InputAction> s_holding = new List<InputAction>();

        private readonly InputActionMap _map;
        private readonly InputActionType _type;
        private Phase _phase;
        private object _value;
        private InputBinding _pressedBinding;
        private float _heldTime;

        internal readonly List<InputBinding> Bindings = new List<InputBinding>();
        /// <summary>Hold duration in seconds; negative when the action has no Hold interaction.</summary>
        internal readonly float HoldDuration = -1f;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        /// <summary>
        /// Derived from the map and action names: it stands for the fixed id the asset gives each action,
        /// so every copy of the same asset has the same ids.
        /// </summary>
        public Guid id { get; }
        public string name { get; }
        public bool enabled => _map.enabled;

        static InputAction()
        {
            EngineHost.Updating += AdvanceHolds;
        }

        internal InputAction(InputActionMap p_map, string p_name, InputActionType p_type, string p_interactions)
        {
            _map = p_map;
            _type = p_type;
            name = p_name;
            using (var md5 = MD5.Create())
                id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes($"{p_map.Name}/{p_name}")));

            if (p_interactions != null && p_interactions.StartsWith("Hold"))
                HoldDuration = ReadHoldDuration(p_interactions);
        }

        /// <summary>The pressed value while the action is in progress, otherwise the default.</summary>
        public TValue ReadValue<TValue>() where TValue : struct => _value is TValue value ? value : default;

        /// <summary>True while started or performed, until it is canceled.</summary>
        public bool IsInProgress() => _phase != Phase.Waiting;

        /// <summary>Hold progress: 0 when waiting, the fraction of the hold duration held, 1 once performed.</summary>
        public float GetTimeoutCompletionPercentage()
        {
            if (_phase == Phase.Performed) return 1f;
            if (_phase == Phase.Started && HoldDuration > 0f) return Mathf.Clamp01(_heldTime / HoldDuration);
            return 0f;
        }

        /// <summary>
        /// Host-only, not part of the Input System: presses (p_pressed true) or releases the action through
        /// its binding in the group p_group ("Keyboard" or "Gamepad"). p_value is the control's value (a
        /// float, a Vector2 ...); null means a full button press, 1f. Ignored while the map is disabled, or
        /// when the action has no binding in that group that passes the binding mask. A press fires
        /// started then performed (a Hold performs later, in the frame step that completes it); pressing a
        /// pressed Value action again changes its value and fires performed; a release fires canceled.
        /// </summary>
        public void HostInput(string p_group, bool p_pressed, object p_value = null)
        {
            if (!enabled) return;

            if (!p_pressed)
            {
                if (_phase != Phase.Waiting && _pressedBinding.InGroup(p_group)) Cancel();
                return;
            }

            var index = Bindings.FindIndex(b => b.InGroup(p_group) && PassesMask(b));
            if (index < 0) return;

            _value = p_value ?? 1f;
            if (_phase != Phase.Waiting)
            {
                if (_type == InputActionType.Value && HoldDuration < 0f) Fire(performed);
                return;
            }

            _pressedBinding = Bindings[index];
            _phase = Phase.Started;
            if (HoldDuration >= 0f)
            {
                _heldTime = 0f;
                s_holding.Add(this);
                Fire(started);
                return;
            }

            Fire(started);
            if (_phase != Phase.Started) return;
            _phase = Phase.Performed;
            Fire(performed);
        }

        internal bool PassesMask(InputBinding p_binding)
        {
            var mask = _map.Asset != null ? _map.Asset.bindingMask : null;
            return mask == null || mask.Value.Matches(p_binding);
        }

        /// <summary>Cancels a press whose binding the map's disabling or a new binding mask cuts off.</summary>
        internal void Refresh()
        {
            if (_phase != Phase.Waiting && (!enabled || !PassesMask(_pressedBinding))) Cancel();
        }

        private void Cancel()
        {
            _phase = Phase.Waiting;
            _value = null;
            s_holding.Remove(this);
            Fire(canceled);
        }

        private void Fire(Action<CallbackContext> p_callbacks)
        {
            if (p_callbacks == null) return;
            var context = new CallbackContext(_value);
            foreach (Action<CallbackContext> callback in p_callbacks.GetInvocationList())
            {
                // As in the Input System, an exception in one callback is logged and the others still run.
                try
                {
                    callback(context);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        private static void AdvanceHolds()
        {
            foreach (var action in s_holding.ToArray())
            {
                if (action._phase != Phase.Started) continue;
                action._heldTime += Time.unscaledDeltaTime;
                if (action._heldTime < action.HoldDuration) continue;

                s_holding.Remove(action);
                action._phase = Phase.Performed;
                action.Fire(action.performed);
            }
        }

        private static float ReadHoldDuration(string p_interactions)
        {
            const string key = "duration=";
            var start = p_interactions.IndexOf(key, StringComparison.Ordinal);
            if (start < 0) return DEFAULT_HOLD_TIME;
            start += key.Length;
            var end = p_interactions.IndexOfAny(new[] { ',', ')' }, start);
            var text = end < 0 ? p_interactions.Substring(start) : p_interactions.Substring(start, end - start);
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private enum Phase
        {
            Waiting,
            Started,
            Performed
        }

        public struct CallbackContext
        {
            private readonly object _value;

            internal CallbackContext(object p_value) => _value = p_value;

            /// <summary>The action's value when the callback fired; the default in canceled.</summary>
            public TValue ReadValue<TValue>() where TValue : struct => _value is TValue value ? value : default;
        }
    }
}
