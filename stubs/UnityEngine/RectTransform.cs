// Stand-in for UnityEngine.RectTransform (Unity engine, not rebuilt): the layout values of a UI
// transform.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal void CopyLayout(RectTransform p_other)
        {
            anchorMin = p_other.anchorMin;
            anchorMax = p_other.anchorMax;
            anchoredPosition = p_other.anchoredPosition;
            sizeDelta = p_other.sizeDelta;
            pivot = p_other.pivot;
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
