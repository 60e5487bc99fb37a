/*
 * Base class for UI panels that fade a CanvasGroup in and out with DOTween and give subclasses
 * hooks before and after each fade. A call to ShowHidePanel runs PreFadeLogic, then either a tween
 * or an immediate PostFadeLogic, which sets IsActive and calls ActivationLogic or
 * DeactivationLogic. A static list holds one sibling offset per parent panel, shared by all
 * instances. Always-on-top panels add to it while shown, and other panels are ordered beneath that
 * many siblings. Dispose removes the locale handler and gives back any offset the panel still
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Helpers;
using DG.Tweening;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public abstract class PanelController
    {
        /// <summary>
        /// Static, so it spans every PanelController instance: one entry per parent panel, with a
        /// null parent for top-level panels.
        /// </summary>
        private static List<SiblingData> _sharedSiblingOffsetData = new List<SiblingData>();

        public event Action<bool> OnSetActive;

        public string PanelName;

        protected readonly Dictionary<string, TooltipController> Tooltips = new Dictionary<string, TooltipController>();

        public readonly Dictionary<string, PanelController> SubPanels = new Dictionary<string, PanelController>();

        public readonly PanelReferences PanelReferences;

        public string[] BlockingPanels = Array.Empty<string>();

        /// <summary>
        /// Checked only on non-forced shows; a false result cancels the show.
        /// </summary>
        public BoolDelegate CanBeActivated;

        private readonly PanelController _parentPanel;
        protected readonly AdditionalPanelData AdditionalPanelData;
        protected readonly ICoroutinesSceneManager CoroutinesManager;
        protected readonly ILocalizationProjectManager LocalizationManager;
        protected readonly ISceneContainer SceneContainer;
        private SiblingData _cachedSiblingData;
        private bool _isCountedOnTop;
        private Tween _currentTween;
        private bool _active;

        /// <summary>
        /// Gets the parent panel.
        /// </summary>
        protected PanelController ParentPanel => _parentPanel;

        /// <summary>
        /// Gets the current tween.
        /// </summary>
        /// <value>
        /// The current tween.
        /// </value>
        public Tween CurrentTween => _currentTween;

        public bool IsActive
        {
            get => _active;
            // Raises OnSetActive on every assignment, even when the value does not change.
            set
            {
                _active = value;
                OnSetActive?.Invoke(_active);
            }
        }

        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            PanelReferences = p_baseData.UiPanel;
            SceneContainer = p_baseData.SceneContainer;
            _parentPanel = p_baseData.Parent;
            CoroutinesManager = SceneContainer.GetElement<ICoroutinesSceneManager>(true);
            LocalizationManager = SceneContainer.Project.GetElement<ILocalizationProjectManager>(true);
            AdditionalPanelData = p_baseData.AdditionalPanelData;

            for (int i = 0; i < p_baseData.Tooltips.Count; i++)
            {
                // Keyed by the tooltip transform's name; two tooltips with the same name make
                // Dictionary.Add throw.
                Tooltips.Add(p_baseData.Tooltips[i].TooltipReferences.Transform.name, p_baseData.Tooltips[i]);
            }

            // Panels with the same parent share one SiblingData object, so an offset change by one
            // is seen by all of them.
            _cachedSiblingData = _sharedSiblingOffsetData.FirstOrDefault(p_x => p_x.Parent == ParentPanel);
            if (_cachedSiblingData == null)
            {
                _cachedSiblingData = new SiblingData {Parent = ParentPanel, SiblingOffset = 0};
                _sharedSiblingOffsetData.Add(_cachedSiblingData);
            }

            // The GameObject starts active but fully transparent, while IsActive is still false.
            PanelReferences.PanelTransform.gameObject.SetActive(true);
            AdditionalPanelData.CanvasGroup.alpha = 0.0f;

            LocalizationManager.OnLocaleChanged += LocaleChangedHandler;
        }

        internal void Dispose()
        {
            OnSetActive = null;
            SubPanels.Clear();
            Tooltips.Clear();

            LocalizationManager.OnLocaleChanged -= LocaleChangedHandler;
            // A shown on-top panel gives back its count, so the next scene's panels do not inherit it.
            _cachedSiblingData.SiblingOffset -= _isCountedOnTop ? 1 : 0;

            OnDispose();
        }

        private void LocaleChangedHandler(UnityEngine.Localization.Locale p_locale)
        {
            OnLocaleChanged();
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnDispose()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnLocaleChanged()
        {
        }

        public virtual void ShowHidePanel()
        {
            // IsActive changes only when a fade ends, so a toggle during a fade-in still asks to
            // show, and the running tween makes the call return.
            ShowHidePanel(!IsActive);
        }

        public virtual void ShowHidePanel(bool p_show, bool p_force = false)
        {
            ShowHidePanel(p_show, p_show ? AdditionalPanelData.FadeInTime : AdditionalPanelData.FadeOutTime, p_force);
        }

        /// <summary>
        /// Shows/Hides the panel.
        /// </summary>
        /// <param name="p_show"> Should be shown or hidden.</param>
        /// <param name="p_fade">  Should be faded in or out.</param>
        /// <param name="p_force"> Should be switched independent off current status.</param>
        public virtual void ShowHidePanel(bool p_show, float p_fade, bool p_force = false)
        {
            // Non-forced calls are ignored when the panel is already in the requested state, when
            // a show is blocked, or while a fade is running.
            if (!p_force)
            {
                if (IsActive == p_show)
                {
                    return;
                }

                if (p_show && !CanBeActivated.InvokeAllMembers())
                {
                    return;
                }

                if (_currentTween != null)
                {
                    return;
                }
            }

            // Only reached with a running tween when forced. DOTween's Kill does not fire
            // OnComplete, so the interrupted fade's PostFadeLogic never runs, and OnKill clears
            // _currentTween.
            _currentTween?.Kill();

            ShowHidePanelTween(p_show, p_fade);
        }

        /// <summary>
        /// Logic appllied before fading time.
        /// </summary>
        public virtual void PreActivationLogic()
        {
        }

        /// <summary>
        /// Logic appllied after fading time.
        /// </summary>
        public virtual void ActivationLogic()
        {
            AdditionalPanelData.CanvasGroup.interactable = true;

            for (int i = 0; i < PanelReferences.PanelElements.Count; i++)
            {
                PanelReferences.PanelElements.ElementAt(i).Value.IsActive = true;
            }

            // A negative StartPanelElementID means no element is selected on activation.
            if (PanelReferences.StartPanelElementID >= 0)
            {
                PanelReferences.PanelElements[PanelReferences.StartPanelElementID].IsSelected = true;
            }
        }

        /// <summary>
        /// Logic appllied before fading time.
        /// </summary>
        public virtual void PreDeactivationLogic()
        {
            // Runs before the fade, so the panel stops taking input for the whole fade-out.
            AdditionalPanelData.CanvasGroup.interactable = false;
            // Only top-level panels deactivate elements: their own and those of sub-panels that
            // are currently active. A sub-panel only turns off interactability here.
            if (_parentPanel == null)
            {
                for (int i = 0; i < PanelReferences.PanelElements.Count; i++)
                {
                    PanelReferences.PanelElements.ElementAt(i).Value.IsActive = false;
                }

                if (SubPanels?.Count > 0)
                {
                    for (int subPanelIndex = 0; subPanelIndex < SubPanels.Count; subPanelIndex++)
                    {
                        if (SubPanels.ElementAt(subPanelIndex).Value.IsActive)
                        {
                            for (int i = 0;
                                i < SubPanels.ElementAt(subPanelIndex).Value.PanelReferences.PanelElements.Count;
                                i++)
                            {
                                SubPanels
                                    .ElementAt(subPanelIndex)
                                    .Value
                                    .PanelReferences
                                    .PanelElements
                                    .ElementAt(i)
                                    .Value
                                    .IsActive = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logic appllied after fading time.
        /// </summary>
        public virtual void DeactivationLogic()
        {
        }

        #region Static

        public static void SetCursorAvailability(bool p_isAvailable)
        {
            // An unavailable cursor is both locked and hidden.
            Cursor.lockState = p_isAvailable ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = p_isAvailable;
        }

        #endregion

        #region Private

        private void ShowHidePanelTween(bool p_show, float p_fadeTime)
        {
            PreFadeLogic(p_show);
            if (p_show)
            {
                PanelReferences.PanelTransform.gameObject.SetActive(true);
            }

            if (p_fadeTime > 0.0f)
            {
                // SetUpdate(true) runs the fade regardless of Time.timeScale. OnKill also fires
                // when a completed tween is auto-killed, so _currentTween is null again after
                // every fade.
                _currentTween = AdditionalPanelData.CanvasGroup.DOFade(p_show ? 1.0f : 0.0f, p_fadeTime)
                    .SetUpdate(true)
                    .OnKill(() => _currentTween = null)
                    .OnComplete(() => PostFadeLogic(p_show));
            }
            else
            {
                // With zero fade time no tween is made and _currentTween stays null.
                PostFadeLogic(p_show);
            }
        }

        private void PreFadeLogic(bool p_show)
        {
            if (p_show)
            {
                PreActivationLogic();
                // Always-on-top panels go last and increase the shared offset once, however often
                // shown. Other panels are placed just below the stack of on-top siblings. Example:
                // with 10 children and offset 2, the index is 10 - 2 - 1 = 7.
                if (AdditionalPanelData.IsAlwaysOnTop)
                {
                    PanelReferences.PanelTransform.SetAsLastSibling();
                    _cachedSiblingData.SiblingOffset += _isCountedOnTop ? 0 : 1;
                    _isCountedOnTop = true;
                }
                else
                {
                    int index = PanelReferences.PanelTransform.parent.childCount -
                                _cachedSiblingData.SiblingOffset - 1;

                    PanelReferences.PanelTransform.SetSiblingIndex(index);
                }
            }
            else
            {
                PreDeactivationLogic();
                if (AdditionalPanelData.IsAlwaysOnTop && _isCountedOnTop)
                {
                    // Decremented at the start of the fade-out, so panels shown during the fade
                    // already stack below the remaining on-top panels. A panel that was never
                    // shown was never counted, so hiding it leaves the offset as it is.
                    _cachedSiblingData.SiblingOffset--;
                    _isCountedOnTop = false;
                }
            }
        }

        private void PostFadeLogic(bool p_show)
        {
            // Sets the final alpha exactly, which also covers the case with no tween.
            AdditionalPanelData.CanvasGroup.alpha = p_show ? 1.0f : 0.0f;
            IsActive = p_show;
            if (p_show)
            {
                ActivationLogic();
            }
            else
            {
                PanelReferences.PanelTransform.gameObject.SetActive(false);
                // A hidden panel moves to the front of the sibling list, below every visible
                // panel.
                PanelReferences.PanelTransform.SetAsFirstSibling();
                DeactivationLogic();
            }
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Per-parent count of always-on-top panels currently counted as shown.
        /// </summary>
        private class SiblingData
        {
            public PanelController Parent;
            public int SiblingOffset;
        }

        #endregion
    }
}   
