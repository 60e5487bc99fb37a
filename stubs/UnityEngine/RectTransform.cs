// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine, not rebuilt): the
// layout of a UI transform. Its rect is sized from the parent's rect, the anchors and the size delta,
// around the pivot. Its local position is the anchor point in the parent's rect plus the anchored
// position, so the position set through Transform and the anchored position are two views of one
// value. Changing the anchors, pivot or size keeps the anchored positions of the object and of the
// rect transforms below it, as the engine does. UI world units are screen pixels (an overlay canvas);
// the root canvas is not sized to the screen by itself: the host lays it out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => ChangeLayout(() => _anchorMin = value);
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => ChangeLayout(() => _anchorMax = value);
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => ChangeLayout(() => _sizeDelta = value);
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => ChangeLayout(() => _pivot = value);
        }

        /// <summary>The pivot's offset from the anchor point, in the parent's space.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                var anchor = AnchorPoint();
                return new Vector2(localPosition.x - anchor.x, localPosition.y - anchor.y);
            }
            set
            {
                var anchor = AnchorPoint();
                localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z);
            }
        }

        /// <summary>The rectangle in local space: the pivot is at (0, 0).</summary>
        public Rect rect
        {
            get
            {
                var parentRect = ParentRect();
                var width = parentRect.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                var height = parentRect.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
            }
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>Sets the size delta on one axis so that the rect has that size with the anchors as they are.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentRect = ParentRect();
            sizeDelta = axis == Axis.Horizontal
                ? new Vector2(size - parentRect.width * (_anchorMax.x - _anchorMin.x), _sizeDelta.y)
                : new Vector2(_sizeDelta.x, size - parentRect.height * (_anchorMax.y - _anchorMin.y));
        }

        /// <summary>Used by Instantiate: the layout values, anchored position last.</summary>
        internal void CopyLayout(RectTransform p_other)
        {
            _anchorMin = p_other._anchorMin;
            _anchorMax = p_other._anchorMax;
            _sizeDelta = p_other._sizeDelta;
            _pivot = p_other._pivot;
            anchoredPosition = p_other.anchoredPosition;
        }

        /// <summary>The parent's rect, or an empty one at the origin when the parent is not a rect transform.</summary>
        private Rect ParentRect() => parent is RectTransform rectParent ? rectParent.rect : new Rect(0f, 0f, 0f, 0f);

        /// <summary>Where the anchors put the pivot in the parent's space when the anchored position is zero.</summary>
        private Vector2 AnchorPoint()
        {
            var parentRect = ParentRect();
            return new Vector2(
                parentRect.x + parentRect.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                parentRect.y + parentRect.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }

        private void ChangeLayout(Action p_change)
        {
            var kept = new List<(RectTransform Rect, Vector2 Position)>();
            CollectAnchoredPositions(this, kept);
            p_change();
            foreach (var (rectTransform, position) in kept) rectTransform.anchoredPosition = position;
        }

        private static void CollectAnchoredPositions(RectTransform p_rect, List<(RectTransform, Vector2)> p_kept)
        {
            p_kept.Add((p_rect, p_rect.anchoredPosition));
            foreach (var child in p_rect.Children)
            {
                if (child is RectTransform rectChild) CollectAnchoredPositions(rectChild, p_kept);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rect's local space (pivot at the origin). Screen pixels are taken as UI world
        /// units whatever the camera, as on an overlay canvas; always true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
