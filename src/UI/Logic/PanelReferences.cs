/*
 * Holds one UI panel's root transform, canvas group, start element ID and its UiElements, keyed by
 * the integer value of each ElementID. The constructor indexes the elements and registers the
 * selectable ones with the given NavigationController. The lookup methods concatenate results from
 * every element in dictionary order.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Data;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace ElleLia.Core.UI.Logic
{
    [Serializable]
    public class PanelReferences
    {
        #region Variables
        
        /// <summary>
        /// Returned directly through PanelElements, so callers can change the mapping.
        /// </summary>
        private readonly Dictionary<int, UiElement> _elements = new ();
        private readonly RectTransform _panelTransform;
        private readonly int _startPanelElementID;
        private readonly CanvasGroup _canvasGroup;

        #endregion
        
        #region Properties

        public RectTransform PanelTransform => _panelTransform;
        public Dictionary<int, UiElement> PanelElements => _elements;
        public int StartPanelElementID => _startPanelElementID;
        public CanvasGroup CanvasGroup => _canvasGroup;

        #endregion
        
        #region Constructors
        
        public PanelReferences(RectTransform p_panelTransform, CanvasGroup p_canvasGroup,
            UiElement[] p_uiElements, NavigationController p_navigationController,
            int p_startPanelElementID)
        {
            _panelTransform = p_panelTransform;
            _canvasGroup = p_canvasGroup;
            _startPanelElementID = p_startPanelElementID;

            // A null array leaves the panel empty and registers nothing with navigation.
            if (p_uiElements != null)
            {
                for (int i = 0; i < p_uiElements.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException when two elements share an ID, which
                    // aborts the constructor partway through.
                    _elements.Add((int) p_uiElements[i].ElementID.Value, p_uiElements[i]);

                    if (p_uiElements[i].IsSelectable)
                    {
                        // Selectable elements reach the navigation controller in array order. The
                        // controller is used only here and is not kept.
                        p_navigationController.AddSelectable(p_uiElements[i]);
                    }
                }
            }
            
            SetAudioForButtons();
        }

        private void SetAudioForButtons()
        {
            for (int i = 0; i < PanelElements.Count; i++)
            {
                KeyValuePair<int, UiElement> panelElement = PanelElements.ElementAt(i);
                Button[] panelElementButtons = panelElement.Value.GetAllReferencesOfType<Button>().ToArray();
                
                if(panelElementButtons is null or { Length : <= 0 }) continue;

                for (int j = 0; j < panelElementButtons.Length; j++)
                {
                    if(!panelElementButtons[j].IsInteractable()) continue;
                }
            }
        }

        #endregion

        /// <summary>
        /// Appends each element's matches in turn. The result order follows the dictionary's
        /// enumeration order and may contain the same component twice if two elements return it.
        /// </summary>
        public List<T> GetAllReferencesOfType<T>() where T : MonoBehaviour
        {
            List<T> allReferences = new ();

            for (int i = 0; i < PanelElements.Count; i++)
            {
                allReferences.AddRange(PanelElements.ElementAt(i).Value.GetAllReferencesOfType<T>());
            }

            return allReferences;
        }
        
        /// <summary>
        /// Same gathering, but the name is passed to each element's own lookup and the results are
        /// concatenated.
        /// </summary>
        public List<T> GetAllReferencesOfTypeByName<T>(string p_nameOfReference) where T : MonoBehaviour
        {
            List<T> allReferences = new ();
            
            for (int i = 0; i < PanelElements.Count; i++)
            {
                allReferences.AddRange(PanelElements.ElementAt(i).Value.GetAllReferencesOfTypeByName<T>(p_nameOfReference));
            }

            return allReferences;
        }
    }
}
