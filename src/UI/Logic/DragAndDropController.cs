/*
 * Moves one IDraggable UI element with the pointer. BeginDrag records the element's parent,
 * sibling index and anchors, lifts it under the root transform with centred anchors and applies
 * the fade and resize options. Drag turns each pointer position into a target point in the root's
 * space, Update eases the element toward it, and EndDrag reverses the options and puts the element
 * back where it was. The calls must come in that order: every method but BeginDrag returns early
 * while no drag is under way, and the next BeginDrag overwrites the recorded state.
 */
using System;
using ElleLia.Core.UI.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElleLia.Core.UI.Logic
{
	public class DragAndDropController
	{
		public event Action OnBeginDrag;
		public event Action OnEndDrag;
		
		public bool IsDragging => _isDragging;
		public IDraggable Draggable => _draggable;

		private bool _isDragging;
		private IDraggable _draggable;
		/// <summary>
		/// Width the element had before the resize tween, put back when the drag ends.
		/// </summary>
		private float _draggableSizeDeltaX;
		/// <summary>
		/// Parent and sibling index are saved so EndDrag can return the element to its exact place
		/// in the hierarchy.
		/// </summary>
		private int _lastDraggableSiblingIndex;
		
		private RectTransform _lastParent;
		
		private Vector2 _mousePos;
		private Vector2 _originMinAnchor;
		private Vector2 _originMaxAnchor;
		
		private DragOptions _currentOptions;
		
		private Tweener _dragSizeTweener;

		public void BeginDrag(PointerEventData p_eventData, IDraggable p_draggable, RectTransform p_parent, DragOptions p_options)
		{
			// A null draggable is ignored: a drag under way goes on, and otherwise the controller
			// stays not dragging, so every later call returns early.
			if(p_draggable == null)
			{
				return;
			}
			
			_draggable = p_draggable;
			
			_isDragging = true;
			_currentOptions = p_options;
			
			_lastParent = p_parent;
			_lastDraggableSiblingIndex = _draggable.RectTransform.GetSiblingIndex();

			// SetParent makes the element the last child of the root, so it draws above other UI
			// while it is dragged.
			_draggable.RectTransform.SetParent(_draggable.RectTransform.root);
			
			_mousePos = p_eventData.position;
			
			_originMinAnchor = _draggable.RectTransform.anchorMin;
			_originMaxAnchor = _draggable.RectTransform.anchorMax;
			
			// The rect is read before the anchors change, because with point anchors sizeDelta
			// becomes the full size; an element stretched 200 wide gets a sizeDelta.x of 200 and
			// keeps its look.
			Rect _rect = _draggable.RectTransform.rect;
			_draggable.RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			_draggable.RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			_draggable.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
			_draggable.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rect.height);
			
			HandleDragOptions(p_eventData, true);
			
			// _isDragging is already true, so Drag fills _mousePos in root space, and the next
			// line places the element there at once instead of easing toward it.
			Drag(p_eventData);
			
			_draggable.RectTransform.anchoredPosition = _mousePos;
			
			OnBeginDrag?.Invoke();
		}

		public void Drag(PointerEventData p_eventData)
		{
			if(!_isDragging)
			{
				return;
			}
			
			// A null camera is what ScreenPointToLocalPointInRectangle takes for a Screen Space -
			// Overlay canvas.
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)_draggable.RectTransform.parent, p_eventData.position, null, out _mousePos);
		}
		
		public void Update()
		{
			if(!_isDragging)
			{
				return;
			}
			
			Vector2 _pos = _draggable.RectTransform.anchoredPosition;
			
			// Each call covers 60% of the remaining distance; a gap of 100 px shrinks to 40 and
			// then to 16 over two calls.
			_draggable.RectTransform.anchoredPosition = Vector2.Lerp(_pos, _mousePos, 0.6f);
		}

		public void EndDrag(PointerEventData p_eventData)
		{
			if(!_isDragging)
			{
				return;
			}
			
			// Options are undone while the anchors are still centred, so the restored width is in
			// the rect read next.
			HandleDragOptions(p_eventData, false);

			Rect _rect = _draggable.RectTransform.rect;
			_draggable.RectTransform.anchorMin = _originMinAnchor;
			_draggable.RectTransform.anchorMax = _originMaxAnchor;
			_draggable.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
			_draggable.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rect.height);
			
			_draggable.RectTransform.SetParent(_lastParent);
			_draggable.RectTransform.SetSiblingIndex(_lastDraggableSiblingIndex);
			
			_isDragging = false;
			
			// The event fires before Draggable is cleared, so handlers can still read the element.
			OnEndDrag?.Invoke();
	
			_draggable = null;
		}
		
		private void HandleDragOptions(PointerEventData p_eventData, bool p_begin)
		{
			if(_currentOptions.DragOption.HasFlag(DragOption.Fade))
			{
				FadeDraggedSlot(p_begin);
			}
			
			if(_currentOptions.DragOption.HasFlag(DragOption.Resize))
			{
				ResizeDraggedSlot(p_begin);
				
				// With Resize set, the jump to the pointer below is skipped; on begin, BeginDrag
				// sets the position again anyway.
				return;
			}
	
			if(p_eventData != null)
			{
				_draggable.RectTransform.position = p_eventData.position;
			}
		}

		private void FadeDraggedSlot(bool p_begin)
		{
			// While dragging, alpha takes FadeEffect, for example 0.5; at the end it is set to 1
			// whatever it was before.
			_draggable.CanvasGroup.alpha = p_begin == true ? _currentOptions.FadeEffect : 1;
		}
		
		private void ResizeDraggedSlot(bool p_begin)
		{
			// The params object is hidden for the whole drag and shown again when the drag ends.
			_draggable.ParamsParent?.SetActive(p_begin == false);
			
			if(p_begin)
			{
				_draggableSizeDeltaX = _draggable.RectTransform.sizeDelta.x;
				
				// Tweens only the width to InventorySlotDeltaXResize over DraggedSlotResizeTime;
				// SetUpdate(true) runs it on unscaled time, so it still plays when timeScale is 0.
				_dragSizeTweener = DOTween.To(() => _draggable.RectTransform.sizeDelta, size => _draggable.RectTransform.sizeDelta = size,
				                              new Vector2(_currentOptions.InventorySlotDeltaXResize, _draggable.RectTransform.sizeDelta.y), _currentOptions.DraggedSlotResizeTime)
				                              .SetUpdate(true).SetEase(Ease.InSine);
				
				return;
			}

			// Kill stops a tween that is still running before the saved width is written back.
			_dragSizeTweener.Kill();
			_draggable.RectTransform.sizeDelta = new Vector2(_draggableSizeDeltaX, _draggable.RectTransform.sizeDelta.y);
		}
	}
	
	[Serializable]
	public struct DragOptions
	{
		private bool HasFade => DragOption.HasFlag(DragOption.Fade);
		private bool HasResize => DragOption.HasFlag(DragOption.Resize);
		
		/// <summary>
		/// Read with HasFlag, so Fade and Resize can each be set alone or together.
		/// </summary>
		public DragOption DragOption;
    
		[Range(0f, 1f)] public float DraggedSlotMoveTime;
		
		[Range(0f, 1f)] public float FadeEffect;
		
		[Range(0f, 1f)] public float DraggedSlotResizeTime;
		public short InventorySlotDeltaXResize;
	}
}
