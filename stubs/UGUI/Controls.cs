// Stand-in for uGUI's controls and layout (com.unity.ugui, UnityEngine.UI; not rebuilt): Selectable,
// Button, CanvasScaler and LayoutElement keep what they are given (serialized, so Instantiate copies
// them); nothing is scaled or laid out by itself. LayoutRebuilder has no layout groups or fitters to
// run, so a rebuild leaves every size as it is.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Interactable, and no enabled CanvasGroup on this object or above it has interactable off.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable) return false;
                }
            }

            return true;
        }
    }

    public class Button : Selectable
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [field: SerializeField] public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float _preferredWidth = -1f;

        /// <summary>-1 when unset.</summary>
        public virtual float preferredWidth
        {
            get => _preferredWidth;
            set => _preferredWidth = value;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing to rebuild in the stand-in: sizes stay as set.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
