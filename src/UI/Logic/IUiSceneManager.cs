/*
 * Scene-level UI manager that initializes, ticks and disposes, and exposes the screen size, the
 * scale factor and the UiCanvas. OnScreenSizeChanged passes two Vector2 values. Panels are fetched
 * by type with an optional name, and DisableAllCorePanels takes a fade time that defaults to -1.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public interface IUiSceneManager : ILogicManager<ISceneContainer>, IInitializeElement, ITickElement, IDisposeElement
    {
        Vector2 ScreenSize { get; }
        float ScaleFactor { get; }
        UiCanvas UiCanvas { get; }

        event Action<Vector2, Vector2> OnScreenSizeChanged;

        List<PanelController> GetActivePanels();
        T GetPanel<T>(string p_name = "") where T : PanelController;
        void DisableAllCorePanels(float p_fadeTime = -1f);
    }
}
