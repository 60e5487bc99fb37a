// Stand-in for the Unity engine's Screen, Resolution, Cursor and CursorLockMode (Unity engine, not
// rebuilt): the window size is what the host sets (1920x1080 until it does); the cursor keeps its lock
// state and visibility.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>Host-only, not part of the Unity engine: sets the window size that width and height report.</summary>
        public static void SetCurrentResolution(int p_width, int p_height) => (width, height) = (p_width, p_height);
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
