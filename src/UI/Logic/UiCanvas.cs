/*
 * Serializable holder for a Canvas, its navigation container, core panel creators and tooltip
 * creators.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Data;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace ElleLia.Core.UI.Logic
{
    [Serializable]
    public class UiCanvas
    {
        [SerializeField] internal Canvas Canvas;

        [SerializeField] internal NavigationContainer NavigationContainer;

        [SerializeField] internal List<PanelCreator> CorePanels;

        [SerializeField] internal List<TooltipCreator> Tooltips;

        public Canvas CanvasComponent => Canvas;

        internal UiCanvas(RectTransform p_canvasTransform)
        {
            // Creates a screen-space overlay canvas and adds a GraphicRaycaster so its UI receives
            // pointer raycasts.
            Canvas = p_canvasTransform.gameObject.AddComponent<Canvas>();
            Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            
            p_canvasTransform.gameObject.AddComponent<GraphicRaycaster>();
        }
        
    }
}   
