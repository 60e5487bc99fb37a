/*
 * Places one tooltip RectTransform on screen. ShowTooltip pins it beside an invoker and moves it
 * to the other side on any axis where it would pass the screen edge; ShowTooltipAndSnapToMouse and
 * MouseSnap keep it offset from the mouse. Showing and hiding work through the CanvasGroup alpha
 * and sibling order, not by activating the object. Edge checks use the cached screen size and
 * scale factor from UpdateScreenInfo; until that call the scale factor is 0 and the cached tooltip
 * size is zero.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ElleLia.Core.UI.Logic
{
	public class TooltipController
	{
		public bool IsActive => TooltipReferences.Transform.gameObject.activeSelf;
		
		private readonly RectTransform _originalParent;
		private readonly CanvasGroup _canvasGroup;
		
		public TooltipReferences TooltipReferences;
		
		private bool _snapToMouse;
		
		private Vector2 _screenSize;
		private Vector2 _size;
		private float _scaleFactor;
		
		private const float OFFSET = 15f;

		internal TooltipController(TooltipReferences p_tooltipReferences)
		{
			// The screen size is taken from Screen here and is replaced later by UpdateScreenInfo.
			_screenSize = new Vector2(Screen.width, Screen.height);
			
			TooltipReferences = p_tooltipReferences;
			_originalParent = TooltipReferences.Transform.parent as RectTransform;
			_canvasGroup = TooltipReferences.Transform.GetComponent<CanvasGroup>();
			// The tooltip is shown at the mouse at once; with _scaleFactor still 0, the size it
			// caches is zero.
			ShowTooltipAndSnapToMouse();
		}

		public void ShowTooltip(RectTransform p_invoker, SnapMode p_snapMode)
		{
			if(TooltipReferences.ElementToScaleWith != null)
			{
				LayoutElement _layoutElement = TooltipReferences.ElementToScaleWith.GetComponent<LayoutElement>();
				// The LayoutElement turns on only when the content is wider than its preferred
				// width; ElementToScaleWith must carry one.
				_layoutElement.enabled = TooltipReferences.ElementToScaleWith.sizeDelta.x > _layoutElement.preferredWidth;
				
				TooltipReferences.Transform.sizeDelta = TooltipReferences.ElementToScaleWith.sizeDelta;
			}
			
			// Scaling by the canvas factor puts the size in screen pixels, the same units as the
			// screen size it is compared with.
			_size = TooltipReferences.Transform.sizeDelta * _scaleFactor;

			Vector2 _invokerPosition = p_invoker.position;
			// Half the size shifts the tooltip's centre off the invoker point, so with a centred
			// pivot a corner meets that point.
			Vector2 _anchoredPosition = new(_size.x / 2f, _size.y / 2f);
			// A value of -1 on an axis flips the tooltip to the left or below the invoker. For
			// example, with a 1920 wide screen, an invoker at x 1700 and a tooltip 300 wide, 1700
			// + 300 > 1920, so it is placed at x 1550.
			Vector2 _posModifier = new(_invokerPosition.x + _size.x > _screenSize.x ? -1 : 1,
			                           _invokerPosition.y + _size.y > _screenSize.y ? -1 : 1);
			
			_anchoredPosition *= _posModifier;

			if(p_snapMode == SnapMode.Anchor)
			{
				// Anchor mode adds half the invoker's size, so the tooltip clears the invoker's
				// edge instead of its centre.
				Vector2 _anchorModifier = p_invoker.sizeDelta / 2f;
				_anchorModifier *= _posModifier;

				_anchoredPosition += _anchorModifier;
			}
			
			TooltipReferences.Transform.position = _invokerPosition + _anchoredPosition;
			_snapToMouse = false;
			// Moving to the last sibling draws the tooltip above its siblings.
			TooltipReferences.Transform.SetSiblingIndex(TooltipReferences.Transform.parent.childCount - 1);
			_canvasGroup.alpha = 1f;
		}

		public void ShowTooltipAndSnapToMouse()
		{
			Vector2 _mousePosition = Mouse.current.position.ReadValue();
			// The offset is half the size plus 15; on a 1920 wide screen with the mouse at x 1800
			// and a 200 wide tooltip, 1800 + 200 + 15 >= 1920, so the offset is -115.
			Vector2 _positionOffset = new(_mousePosition.x + _size.x + OFFSET >= _screenSize.x ? -((_size.x / 2f) + OFFSET) : (_size.x / 2f) + OFFSET,
			                              _mousePosition.y + _size.y + OFFSET >= _screenSize.y ? -((_size.y / 2f) + OFFSET) : (_size.y / 2f) + OFFSET);
			
			TooltipReferences.Transform.position = _mousePosition + _positionOffset;
			_canvasGroup.alpha = 1;
			TooltipReferences.Transform.SetSiblingIndex(TooltipReferences.Transform.parent.childCount - 1);
			
			if(TooltipReferences.ElementToScaleWith != null)
			{
				LayoutElement _layoutElement = TooltipReferences.ElementToScaleWith.GetComponent<LayoutElement>();
				_layoutElement.enabled = false;
				
				if(TooltipReferences.ElementToScaleWith.sizeDelta.x > _layoutElement.preferredWidth)
				{
					_layoutElement.enabled = true;
				}
				
				TooltipReferences.Transform.sizeDelta = TooltipReferences.ElementToScaleWith.sizeDelta;
			}
			
			// The size is cached only after the layout is rebuilt, so it matches the new content.
			LayoutRebuilder.ForceRebuildLayoutImmediate(TooltipReferences.Transform);
			LayoutRebuilder.ForceRebuildLayoutImmediate(TooltipReferences.Transform);
			
			_size = TooltipReferences.Transform.sizeDelta * _scaleFactor;
			
			_snapToMouse = true;
		}

		internal void MouseSnap()
		{
			// Only a show through ShowTooltipAndSnapToMouse turns following on; ShowTooltip and
			// HideTooltip turn it off.
			if(_snapToMouse == false)
			{
				return;
			}
			
			Vector2 _mousePosition = Mouse.current.position.ReadValue();
			Vector2 _positionOffset = new(_mousePosition.x + _size.x + OFFSET >= _screenSize.x ? -((_size.x / 2f) + OFFSET) : (_size.x / 2f) + OFFSET,
			                              _mousePosition.y + _size.y + OFFSET >= _screenSize.y ? -((_size.y / 2f) + OFFSET) : (_size.y / 2f) + OFFSET);
			
			TooltipReferences.Transform.position = _mousePosition + _positionOffset;
		}
		
		internal void UpdateScreenInfo(Vector2 p_screenSize, float p_scaleFactor)
		{
			_screenSize = p_screenSize;
			_scaleFactor = p_scaleFactor;
		}

		public void HideTooltip()
		{
			_snapToMouse = false;
			// Sibling index 0 also puts the hidden tooltip behind the other children.
			TooltipReferences.Transform.SetSiblingIndex(0);
			_canvasGroup.alpha = 0;
		}
	}
}
