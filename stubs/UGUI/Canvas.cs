// Stand-in for the Unity engine's UI-module types Canvas, CanvasGroup and RenderMode, and for Camera
// (Unity engine, not rebuilt): plain components that keep what they are given. Their values are
// serialized fields, so Instantiate copies them.
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [field: SerializeField] public RenderMode renderMode { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main => Lifecycle.Live.OfType<Camera>().FirstOrDefault(p_camera => p_camera.isActiveAndEnabled && p_camera.CompareTag("MainCamera"));
    }
}
