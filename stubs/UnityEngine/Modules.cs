// Stand-in for small types of Unity engine modules (Unity engine, not rebuilt): the physics message
// argument Collision and the analytics Gender enum.
namespace UnityEngine
{
    public sealed class Collision
    {
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }
}
