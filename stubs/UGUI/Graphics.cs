// Stand-in for uGUI's graphics (com.unity.ugui, UnityEngine.UI; not rebuilt): Graphic, MaskableGraphic
// and Image draw nothing here, they only mark what a raycast can hit. GraphicRaycaster hits every
// enabled graphic on an active object of its own canvas whose rect holds the point (screen pixels
// are UI world units, as on an overlay canvas), front-most (last drawn) first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        internal override void Raycast(PointerEventData p_eventData, List<RaycastResult> p_results)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return;

            // Depth first, parents before children, is the drawing order: the reverse puts the front-most first.
            foreach (var graphic in canvas.GetComponentsInChildren<Graphic>().Reverse())
            {
                if (!graphic.isActiveAndEnabled || graphic.GetComponentInParent<Canvas>() != canvas) continue;
                if (!(graphic.transform is RectTransform rectTransform)) continue;
                if (!Contains(rectTransform, p_eventData.position)) continue;
                p_results.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }

        private static bool Contains(RectTransform p_rectTransform, Vector2 p_screenPoint)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(p_rectTransform, p_screenPoint, null, out var local);
            var rect = p_rectTransform.rect;
            return local.x >= rect.x && local.x <= rect.x + rect.width && local.y >= rect.y && local.y <= rect.y + rect.height;
        }
    }
}
