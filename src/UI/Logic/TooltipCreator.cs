/*
 * Keeps the lists of text and image children that make up a tooltip. Helpers add a child with a
 * centred, auto-sized TextMeshPro text or an Image and record it. ValidateData drops entries whose
 * objects were destroyed. The component removes itself in Start, so only the built children remain
 * in a running scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.Core.UI.Logic
{
	public class TooltipCreator : MonoBehaviour
	{
		[SerializeField] internal List<TextMeshProUGUI> Texts;
		[SerializeField] internal List<Image> Images;
		[SerializeField] internal RectTransform ElementToScaleWith;

		private void Start()
		{
			// Only this component is destroyed; the tooltip object and its children stay.
			Destroy(gameObject.GetComponent<TooltipCreator>());
		}

		private void CreateText(string p_name)
		{
			GameObject _gameObject = new(p_name + " (Text)", typeof(RectTransform));
			TextMeshProUGUI _textText = _gameObject.AddComponent<TextMeshProUGUI>();
			
			RectTransform _transform = _gameObject.GetComponent<RectTransform>();

			_transform.SetParent(gameObject.transform);
			_transform.anchoredPosition = Vector2.zero;
			
			_textText.enableAutoSizing = true;
			_textText.alignment = TextAlignmentOptions.Center;
			// Placeholder text, so a new text child is visible before it gets content.
			_textText.text = "SimpleText";
			
			Texts.Add(_textText);
		}
		
		private void CreateImage(string p_name)
		{
			GameObject _gameObject = new(p_name + " (Image)", typeof(RectTransform));
			Image _textImage = _gameObject.AddComponent<Image>();

			RectTransform _transform = _gameObject.GetComponent<RectTransform>();

			_transform.SetParent(gameObject.transform);
			_transform.anchoredPosition = Vector2.zero;

			Images.Add(_textImage);
		}

		internal void ValidateData()
		{
			List<TextMeshProUGUI> _textTexts = new();
			List<Image> _textImage = new();

			for(int _i = 0; _i < Texts.Count; _i++)
			{
				// Unity's overloaded != also treats destroyed components as null here.
				if(Texts[_i] != null)
				{
					_textTexts.Add(Texts[_i]);
				}
			}
			
			for(int _i = 0; _i < Images.Count; _i++)
			{
				if(Images[_i] != null)
				{
					_textImage.Add(Images[_i]);
				}
			}

			// Both lists are swapped in after pruning, with the surviving entries in their
			// original order.
			Texts = _textTexts;
			Images = _textImage;
		}
	}
}
