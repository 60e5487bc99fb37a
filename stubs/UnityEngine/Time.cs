// Stand-in for UnityEngine.Time and Random (Unity engine, not rebuilt). Time only moves when the host's
// frame step advances it; the time scale multiplies the scaled values.
namespace UnityEngine
{
    public class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This only grows with the host's frame steps, while Unity's follows the real clock.
        /// </summary>
        public static double realtimeSinceStartupAsDouble { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float p_seconds)
        {
            unscaledDeltaTime = p_seconds;
            // This is not capped here, while Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = p_seconds * timeScale;
            time += deltaTime;
            unscaledTime += p_seconds;
            realtimeSinceStartupAsDouble += p_seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            realtimeSinceStartupAsDouble = 0;
            frameCount = 0;
        }
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
    }
}
