// Stand-in for the Unity Input System's devices and controls (UnityEngine.InputSystem InputControl,
// InputControl<TValue>, InputDevice, Pointer, Mouse and InputSystem; not rebuilt). There is one device,
// a mouse, whose position the host sets; controls return the value they were given.
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        internal TValue Value;

        public TValue ReadValue() => Value;
    }

    public class InputDevice : InputControl
    {
        internal bool Enabled = true;

        internal InputDevice()
        {
        }
    }

    public class Pointer : InputDevice
    {
        public Vector2Control position { get; } = new Vector2Control();

        internal Pointer()
        {
        }
    }

    public class Mouse : Pointer
    {
        /// <summary>The one mouse, always present.</summary>
        public static Mouse current { get; } = new Mouse();

        private Mouse()
        {
        }

        /// <summary>Host-only, not part of the Input System: moves the mouse to a screen position in pixels.</summary>
        public void HostSetPosition(Vector2 p_position) => position.Value = p_position;
    }

    public static class InputSystem
    {
        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(new InputDevice[] { Mouse.current });

        public static void EnableDevice(InputDevice device) => device.Enabled = true;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl<Vector2>
    {
        internal Vector2Control()
        {
        }
    }
}
