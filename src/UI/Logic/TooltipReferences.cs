/*
 * Holds a tooltip's root transform, the element it scales with, and its texts and images looked up
 * by GameObject name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.Core.UI.Logic
{
    public class TooltipReferences
    {
        private readonly RectTransform _transform;
        private readonly RectTransform _elementToScaleWith;
        public RectTransform Transform => _transform;
        public Dictionary<string, TextMeshProUGUI> Texts => _texts;
        public Dictionary<string, Image> Images => _images;
        public RectTransform ElementToScaleWith => _elementToScaleWith;

        private readonly Dictionary<string, TextMeshProUGUI> _texts = new Dictionary<string, TextMeshProUGUI>();
        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        public TooltipReferences(RectTransform p_transform, List<TextMeshProUGUI> p_texts, List<Image> p_images, RectTransform p_elementToScaleWith)
        {
            _transform = p_transform;

            // Names are dictionary keys, so two texts or two images with the same GameObject name
            // make Add throw.
            for (int i = 0; i < p_texts.Count; i++)
            {
                _texts.Add(p_texts[i].gameObject.name, p_texts[i]);
            }

            for (int i = 0; i < p_images.Count; i++)
            {
                _images.Add(p_images[i].gameObject.name, p_images[i]);
            }
            
            _elementToScaleWith = p_elementToScaleWith;
        }
    }
}   
