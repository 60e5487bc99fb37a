/*
 * UI element that handles begin-drag, drag and end-drag events, exposes its transform and canvas
 * group, and can reset its drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElleLia.Core.UI.Data
{
    public interface IDraggable : IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        RectTransform RectTransform { get; }
        CanvasGroup CanvasGroup { get; }
        GameObject ParamsParent { get; }

        void ResetDrag();
    }
}
