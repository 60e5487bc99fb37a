// Stand-in for UnityEngine.Motion, AnimationClip and AvatarMask (Unity engine, not rebuilt): plain assets
// that the host makes with new and fills in; they hold no curves and no bones.
namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        public AnimationClip() => name = "";

        /// <summary>Seconds. Host-only setter: in Unity the length comes from the clip's curves.</summary>
        public float length { get; set; }

        public float frameRate { get; set; } = 60f;

        /// <summary>Host-only setter: in Unity it comes from the clip's loop setting.</summary>
        public bool isLooping { get; set; }
    }

    public sealed class AvatarMask : Object
    {
        public AvatarMask() => name = "";
    }
}
