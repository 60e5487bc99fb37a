/*
 * Holds the authoring data for one UI panel: its list of UiElements with per-panel ushort IDs, its
 * subpanels, the element to start active, and a link to the parent panel or canvas that owns it.
 * Helpers build a subpanel under this panel or copy the panel beside itself, and register the
 * result with whichever owner is set. ValidateData prunes dead elements and subpanels, then gives
 * an ID to each element that lacks one. The component removes itself in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElleLia.Core.UI.Data;
using ElleLia.Core.Architecture.Data;
using UnityEngine.UI;

namespace ElleLia.Core.UI.Logic
{
	internal class PanelCreator : MonoBehaviour
	{
		/// <summary>
		/// Usually only one of the two parent links is set; a copy registers with each link that is
		/// not null.
		/// </summary>
		[SerializeField, HideInInspector] internal PanelCreator ParentPanelCreator;
		[SerializeField, HideInInspector] internal CanvasCreator ParentCanvasCreator;
		[SerializeField] internal List<PanelCreator> Subpanels;
		[SerializeField] private string _startActiveElement;
		/// <summary>
		/// Holds the IDs handed out so far; a new ID is the smallest value from 1 up that is not in
		/// this list.
		/// </summary>
		[SerializeField, HideInInspector] private List<ushort> _usedIDs = new();
		[SerializeField] internal UiElement[] PanelElements;
		
		internal string PanelName => PanelTransform != null ? PanelTransform.name : "#NULL#";
		internal RectTransform PanelTransform => gameObject != null ? gameObject.GetComponent<RectTransform>() : null;
		internal CanvasGroup PanelCanvasGroup => gameObject != null ? gameObject.GetComponent<CanvasGroup>() : null;
		/// <summary>
		/// Expects the "name/hexID" format built by GetPossibleActiveElements and returns the part
		/// after the last slash, as the name may hold slashes too.
		/// </summary>
		internal string StartActiveElementID => string.IsNullOrEmpty(_startActiveElement) ? null : _startActiveElement.Substring(_startActiveElement.LastIndexOf('/') + 1);

		private void Start()
		{
			Destroy(GetComponent<PanelCreator>());
		}

		internal void SetBasePanelElements()
		{
			PanelTransform.gameObject.AddComponent<CanvasGroup>();
			PanelTransform.gameObject.AddComponent<Image>();
		}

		private void CreateSubpanel(string p_name)
		{
			GameObject _gameObject = new(p_name + " (SubPanel)", typeof(RectTransform));
			RectTransform _transform = _gameObject.GetComponent<RectTransform>();

			_transform.SetParent(PanelTransform);
			_transform.anchoredPosition = Vector2.zero;
			
			PanelCreator _panelCreator = _gameObject.AddComponent<PanelCreator>();
			
			_panelCreator.SetBasePanelElements();
			_panelCreator.ParentPanelCreator = this;

			Subpanels.Add(_panelCreator);
		}

		private void CreatePanelCopy()
		{
			// Instantiate clones the PanelCreator along with its serialized fields, so the copy
			// has the same parent links the registration below uses.
			RectTransform _transform = Instantiate(PanelTransform.gameObject).GetComponent<RectTransform>();

			_transform.SetParent(PanelTransform.parent);
			_transform.anchoredPosition = Vector2.zero;

			if(ParentPanelCreator != null)
			{
				ParentPanelCreator.Subpanels.Add(_transform.gameObject.GetComponent<PanelCreator>());
			}

			if(ParentCanvasCreator != null)
			{
				ParentCanvasCreator.UiCanvas.CorePanels.Add(_transform.gameObject.GetComponent<PanelCreator>());
			}
		}

		private void ReloadElementsIDS()
		{
			// Clearing first renumbers every element from 1 in array order; IDs 5, 1 and 9 become
			// 1, 2 and 3.
			_usedIDs.Clear();
			
			for(int _i = 0; _i < PanelElements.Count(); _i++)
			{
				ushort _j = 1;
				
				while(_usedIDs.Contains(_j))
				{
					_j++;
				}
				
				PanelElements[_i].ElementID = new UshortID(_j);
				_usedIDs.Add(_j);
			}
		}

		private void ValidateElementsIDS()
		{
			List<ushort> _toRemove = new();
			
			for(int _i = 0; _i < _usedIDs.Count;)
			{
				// An ID that no element still holds is released; with no elements at all, All
				// returns true and every ID is released.
				if(PanelElements.All(x => x.ElementID.Value != _usedIDs[_i]))
				{
					_toRemove.Add(_usedIDs[_i]);
				}

				_i++;
			}

			for(int _i = 0; _i < _toRemove.Count; _i++)
			{
				_usedIDs.Remove(_toRemove[_i]);
			}
			
			for(int _i = 0; _i < PanelElements.Count(); _i++)
			{
				// An ID of 0 marks an element that has none yet; with 1 and 3 taken, such an
				// element gets 2. Elements that already hold a non-zero ID keep it.
				if(PanelElements[_i].ElementID.Value == 0)
				{
					ushort _j = 1;
					while(_usedIDs.Contains(_j))
					{
						_j++;
					}
					
					PanelElements[_i].ElementID = new UshortID(_j);
					
					_usedIDs.Add(_j);
				}
			}
		}

		internal void ValidateData()
		{
			// Elements are pruned before the ID check, so IDs held only by removed elements are
			// released.
			if(PanelElements is not null)
			{
				List<UiElement> _elements = new();
				for(int _i = 0; _i < PanelElements.Length; _i++)
				{
					if(PanelElements[_i] != null)
					{
						if(PanelElements[_i].Transform != null)
						{
							_elements.Add(PanelElements[_i]);
						}
					}
				}

				PanelElements = _elements.ToArray();
			}
			
			ValidateElementsIDS();
			
			if(Subpanels is not null)
			{
				List<PanelCreator> _panels = new();
				for(int _i = 0; _i < Subpanels.Count; _i++)
				{
					// A subpanel is kept only if it is neither null nor destroyed and still has
					// its RectTransform.
					if(Subpanels[_i] != null && Subpanels[_i].PanelTransform != null)
					{
						_panels.Add(Subpanels[_i]);
					}
				}

				Subpanels = _panels;
			}
		}

		private List<string> GetPossibleActiveElements()
		{
			List<string> _result = new();
			
			// A null element array gives an empty list rather than null.
			if(PanelElements is null)
			{
				return _result;
			}
			
			if(PanelElements.Length > 0)
			{
				foreach(UiElement _element in PanelElements)
				{
					// Only selectable elements that still have a Transform are offered.
					if(_element.IsSelectable && _element.Transform != null)
					{
						// The format must stay "name/hexID" because StartActiveElementID takes what
						// follows the last '/'.
						_result.Add(_element.ElementName + "/" + _element.ElementHexID);
					}
				}
			}
	
			return _result;
		}
	}
}
