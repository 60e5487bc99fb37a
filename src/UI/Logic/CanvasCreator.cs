/*
 * Holds a UiCanvas whose lists of core panels and tooltips it builds and prunes. The panel and
 * tooltip helpers create a child object under this canvas, attach a PanelCreator or TooltipCreator
 * and add it to the matching list. ValidateData drops entries that are null or destroyed and asks
 * each remaining one to validate its own data. The component removes itself in Start, so it does
 * not stay on the canvas once the scene runs.
 */
using System.Collections.Generic;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
	internal class CanvasCreator : MonoBehaviour
	{
		[SerializeField] internal UiCanvas UiCanvas;
		
		private void Start()
		{
			// Only this component is destroyed, not its GameObject, so the built hierarchy stays.
			Destroy(GetComponent<CanvasCreator>());
		}

		private void CreatePanel(string p_name)
		{
			GameObject _gameObject = new(p_name + " (Core Panel)", typeof(RectTransform));
			RectTransform _transform = _gameObject.GetComponent<RectTransform>();

			_transform.SetParent(gameObject.transform);
			_transform.anchoredPosition = Vector2.zero;
			
			PanelCreator _panelCreator = _gameObject.AddComponent<PanelCreator>();
			
			_panelCreator.SetBasePanelElements();
			// The back link lets a copy of this panel add itself to this canvas's CorePanels.
			_panelCreator.ParentCanvasCreator = this;

			UiCanvas.CorePanels.Add(_panelCreator);
		}
		
		private void CreateTooltip(string p_name)
		{
			GameObject _gameObject = new(p_name + " (Tooltip)", typeof(RectTransform));
			RectTransform _transform = _gameObject.GetComponent<RectTransform>();
			
			_gameObject.AddComponent<UnityEngine.UI.Image>();
			_gameObject.AddComponent<CanvasGroup>();

			_transform.SetParent(gameObject.transform);
			_transform.anchoredPosition = Vector2.zero;
			
			TooltipCreator _tooltipCreator = _gameObject.AddComponent<TooltipCreator>();

			UiCanvas.Tooltips.Add(_tooltipCreator);
		}

		internal void ValidateData()
		{
			if(UiCanvas.CorePanels is not null)
			{
				List<PanelCreator> _panelCreators = new();
				for(int _i = 0; _i < UiCanvas.CorePanels.Count; _i++)
				{
					// Unity's overloaded != treats destroyed components as null, so dead entries
					// are dropped here.
					if(UiCanvas.CorePanels[_i] != null)
					{
						// PanelTransform is the entry's own RectTransform, so this validates the
						// creator on the same GameObject.
						UiCanvas.CorePanels[_i].PanelTransform.GetComponent<PanelCreator>().ValidateData();
						_panelCreators.Add(UiCanvas.CorePanels[_i]);
					}
				}

				// Surviving entries keep their original order in the rebuilt list.
				UiCanvas.CorePanels = _panelCreators;
			}
			
			if(UiCanvas.Tooltips is not null)
			{
				List<TooltipCreator> _tooltipCreators = new();
				for(int _i = 0; _i < UiCanvas.Tooltips.Count; _i++)
				{
					if(UiCanvas.Tooltips[_i] != null)
					{
						_tooltipCreators.Add(UiCanvas.Tooltips[_i]);
						UiCanvas.Tooltips[_i].ValidateData();
					}
				}

				UiCanvas.Tooltips = _tooltipCreators;
			}
		}
	}
}
