// Stand-in for UnityEngine.GUI, immediate-mode GUI (Unity engine IMGUI module, not rebuilt). Nothing is
// drawn. Window calls its window function at once and keeps the rect (no dragging). Button records the
// text of each button drawn in the current frame, and is true in the frame the host pressed that text.
// Frames are told apart by Time.frameCount, which the host's frame step advances before OnGUI.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static readonly List<string> s_drawn = new List<string>();
        private static int s_drawnFrame = -1;
        private static string s_pressed;
        private static int s_pressedFrame = -1;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }

        public static bool Button(Rect position, string text)
        {
            if (s_drawnFrame != Time.frameCount)
            {
                s_drawn.Clear();
                s_drawnFrame = Time.frameCount;
            }

            s_drawn.Add(text);
            return s_pressedFrame == Time.frameCount && s_pressed == text;
        }

        public static void DragWindow()
        {
        }

        /// <summary>
        /// Host-only: src never calls it. Presses the button with this text in the next frame step:
        /// during that frame's OnGUI, GUI.Button with this text returns true.
        /// </summary>
        public static void PressButton(string text)
        {
            s_pressed = text;
            s_pressedFrame = Time.frameCount + 1;
        }

        /// <summary>
        /// Host-only: src never calls it. The texts of the buttons drawn in the current frame, in order
        /// (after a frame step: the ones that step's OnGUI drew).
        /// </summary>
        public static IReadOnlyList<string> DrawnButtons =>
            s_drawnFrame == Time.frameCount ? s_drawn.ToArray() : new string[0];
    }
}
