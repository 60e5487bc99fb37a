// Stand-in for the Unity engine's Screen, Resolution, Cursor and CursorLockMode (Unity engine, not
// rebuilt): the screen size is what the host sets (1920x1080 until it does), and the window fills it;
// the cursor keeps its lock state and visibility.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Screen
    {
        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080 };
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;

        /// <summary>Host-only, not part of the Unity engine: sets the screen size that currentResolution
        /// reports and the window size that width and height report.</summary>
        public static void SetCurrentResolution(int p_width, int p_height) =>
            currentResolution = new Resolution { width = p_width, height = p_height };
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
