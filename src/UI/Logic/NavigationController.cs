/*
 * Keeps one UI selection in step between mouse hovering, directional input and Unity's
 * EventSystem, over a registry of UiElement objects keyed by their RectTransform. Input callbacks
 * change _currentSelected and the elements' IsSelected flags. Navigate then copies that choice
 * into EventSystem and, while the mouse is in use, picks up the element under the pointer.
 * Directional moves follow the exit GUIDs stored in the NavigationContainer node data. Closing
 * panels works as a stack over PanelsToClose. Dispose disposes every registered element and
 * removes the input handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.Core.UI.Logic
{
    public class NavigationController
    {
        private readonly NavigationContainer _navigationContainer;
        private readonly IInputSceneManager _inputSceneManager;
        /// <summary>
        /// Registry of navigable elements. _currentSelected is only ever set to one of its keys,
        /// and RemoveSelectable clears it when its key leaves, so lookups with _currentSelected
        /// find an entry.
        /// </summary>
        private readonly Dictionary<RectTransform, UiElement> _selectables;
        /// <summary>
        /// Used as a stack: the last entry is the one the close action hides.
        /// </summary>
        internal readonly List<PanelController> PanelsToClose;

        /// <summary>
        /// True while the mouse drives selection. Directional input turns it off, and only a left
        /// click turns it back on.
        /// </summary>
        private bool _mouseEnabled;

        private RectTransform _currentSelected;

        /// <summary>
        /// Panel shown by the close action when PanelsToClose is empty.
        /// </summary>
        internal PanelController OpenPanelOnOtherClosed;

        internal event Action OnLeftMouseClick;

        public NavigationController(
            NavigationContainer p_navigationContainer,
            UiNavigationData p_navigationData,
            IInputSceneManager p_inputSceneManager)
        {
            _selectables = new Dictionary<RectTransform, UiElement>();
            PanelsToClose = new List<PanelController>();
            // Turns off the EventSystem's own move events, so only this class moves the selection.
            EventSystem.current.sendNavigationEvents = false;

            _inputSceneManager = p_inputSceneManager;

            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += CloseLastOpenedPanel;
            _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed += LeftMouseClickHandler;


            // In mouse-only mode the container stays null, which makes Navigate skip EventSystem
            // syncing and leaves directional input unsubscribed.
            if (!p_navigationData.OnlyMouseNavigation)
            {
                _navigationContainer = p_navigationContainer;
                _inputSceneManager.UiInputLayout.Navigation.OnPerformed += SetSelectedByInput;
                // A second handler on the same click: besides raising OnLeftMouseClick, any click
                // hands selection back to the mouse.
                _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed += EnableMouse;
                _inputSceneManager.OnToggleDeviceType += OnInputChange;
            }
            else
            {
                _mouseEnabled = true;
            }
        }

        internal void Dispose()
        {
            for (int i = 0; i < _selectables.Count; i++)
            {
                _selectables.ElementAt(i).Value.Dispose();
            }

            if (_inputSceneManager != null)
            {
                _inputSceneManager.OnToggleDeviceType -= OnInputChange;
                _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= CloseLastOpenedPanel;
                _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= LeftMouseClickHandler;
                _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= EnableMouse;
                _inputSceneManager.UiInputLayout.Navigation.OnPerformed -= SetSelectedByInput;
            }
        }

        private void LeftMouseClickHandler() => OnLeftMouseClick?.Invoke();

        private void EnableMouse() => _mouseEnabled = true;

        internal void AddSelectable(UiElement p_selectable)
        {
            // Dictionary.Add throws if the same transform is registered twice.
            _selectables.Add(p_selectable.Transform, p_selectable);
        }

        internal void RemoveSelectable(UiElement p_selectable)
        {
            _selectables.Remove(p_selectable.Transform);
            if (p_selectable.Transform == _currentSelected)
                _currentSelected = null;
        }

        internal void Navigate()
        {
            // A selection that has become inactive is dropped first, and only then is the
            // EventSystem updated, so it never keeps a disabled object selected.
            if (_navigationContainer != null)
            {
                if (_currentSelected != null)
                {
                    if (!_selectables[_currentSelected].IsActive)
                    {
                        _currentSelected = null;
                    }

                    // SetSelectedGameObject is only called when the target differs from what the
                    // EventSystem already holds.
                    if (EventSystem.current.currentSelectedGameObject != (_currentSelected == null ? null : _currentSelected.gameObject))
                    {
                        EventSystem.current.SetSelectedGameObject(_currentSelected == null ? null : _currentSelected.gameObject);
                    }
                }
                else
                {
                    if (EventSystem.current.currentSelectedGameObject != null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                }
            }
            
            if (_mouseEnabled)
            {
                // Runs after the EventSystem sync, so a hover change shows up in the EventSystem
                // on the next call.
                SetSelectedByMouse();
            }
        }

        private void CloseLastOpenedPanel()
        {
            // With nothing left to close, the action reopens OpenPanelOnOtherClosed instead. Both
            // calls use force, which skips the panel's state and CanBeActivated checks.
            if (PanelsToClose.Count == 0)
            {
                if (OpenPanelOnOtherClosed != null)
                {
                    OpenPanelOnOtherClosed.ShowHidePanel(true, true);
                }
            }
            else if (PanelsToClose.Last().CurrentTween == null)
            {
                PanelsToClose.Last().ShowHidePanel(false, true);
            }
        }

        /// <summary>
        /// Only a switch to gamepad has an effect here; switching back to mouse waits for a click
        /// to call EnableMouse.
        /// </summary>
        private void OnInputChange(InputDeviceType p_inputDeviceType)
        {
            // Switching to the gamepad sets _mouseEnabled to false.
            if (p_inputDeviceType == InputDeviceType.Gamepad)
            {
                _mouseEnabled = false;
            }
        }

        /// <summary>
        /// Selects the active element under the mouse, front-most first; with none under it, the
        /// selection stays where it is.
        /// </summary>
        private void SetSelectedByMouse()
        {
            foreach (var uiElement in RayCheckers.GetUiElementsUnderMouse())
            {
                // Skips hits that are not RectTransforms, are not registered, or are inactive. The
                // first hit that passes is taken, and the return ends the loop.
                if (!(uiElement.transform is RectTransform hit) || !_selectables.TryGetValue(hit, out var selectable) || !selectable.IsActive)
                {
                    continue;
                }

                if (_currentSelected == null)
                {
                    // As on the key path, an element already flagged as selected is taken first.
                    _currentSelected = _selectables.FirstOrDefault(x => x.Value.IsSelected).Key;
                }

                if (hit != _currentSelected)
                {
                    if (_currentSelected != null)
                    {
                        _selectables[_currentSelected].IsSelected = false;
                    }

                    selectable.IsSelected = true;
                    _currentSelected = hit;
                }

                return;
            }
        }

        /// <summary>
        /// The first press with nothing selected only picks a starting element, either one already
        /// flagged IsSelected or the active one nearest the mouse. Later presses move it.
        /// </summary>
        private void SetSelectedByInput(Vector2 p_axis)
        {
            _mouseEnabled = false;
            if (_currentSelected == null)
            {
                _currentSelected = _selectables.FirstOrDefault(x => x.Value.IsSelected).Key;
            }

            if (_currentSelected == null)
            {
                // Distance is measured from the mouse position to each element's world position on
                // x and y. Example: mouse at (100,100), elements at (110,100) and (100,150) give
                // 10 and 50, so the first is chosen.
                var position = UnityEngine.InputSystem.Mouse.current.position.ReadValue();

                float closestDistance = float.MaxValue;
                for (int i = 0; i < _selectables.Count; i++)
                {
                    if (_selectables.ElementAt(i).Value.IsActive)
                    {
                        RectTransform key = _selectables.ElementAt(i).Key;
                        float distance = Vector2.Distance(position, new Vector2(key.position.x, key.position.y));

                        if (distance < closestDistance)
                        {
                            closestDistance = distance;
                            _currentSelected = key;
                        }
                    }
                }

                if (_currentSelected == null)
                {
                    return;
                }

                _selectables[_currentSelected].IsSelected = true;
                return;
            }

            // Looked up before the runtime-child step, but only used when that step finds no child
            // to move to.
            RectTransform nextSelectedTransform = SelectNext(p_axis, _selectables[_currentSelected].ElementGUID);
            
            // Expanding elements first move through their runtime children from the selected one.
            // The step leaves the element only when no child lies in that direction.
            if (_selectables[_currentSelected].IsRuntimeExpanding && _selectables[_currentSelected].CurrentSelectedRuntimeElement != null)
            {
                RectTransform nextRuntimeElement = _selectables[_currentSelected].GetNextRuntimeElementByInput(p_axis);
                if (nextRuntimeElement != null)
                {
                    _selectables[_currentSelected].CurrentSelectedRuntimeElement = nextRuntimeElement;
                    return;
                }
            }

            if (nextSelectedTransform == null)
            {
                return;
            }

            if (_selectables[nextSelectedTransform].IsRuntimeExpanding)
            {
                // Moving onto an expanding element with no runtime children is refused, and the
                // selection stays where it is.
                if (_selectables[nextSelectedTransform].RuntimeElements.Count == 0)
                {
                    return;
                }
                
                if (_selectables[nextSelectedTransform].CurrentSelectedRuntimeElement == null)
                {
                    // Seeds the target's runtime child with the one nearest the element being
                    // left.
                    _selectables[nextSelectedTransform].CurrentSelectedRuntimeElement = _selectables[nextSelectedTransform].GetNearestRuntimeElement(_currentSelected);    
                }
            }
            
            if (nextSelectedTransform != _currentSelected)
            {
                if (_currentSelected != null)
                {
                    _selectables[_currentSelected].IsSelected = false;
                }

                _selectables[nextSelectedTransform].IsSelected = true;
                _currentSelected = nextSelectedTransform;
            }
        }

        private RectTransform SelectNext(Vector2 p_axis, string p_guid)
        {
            // No node for the GUID, or a node with an empty GUID, gives no move.
            NavigationNodeData nodeData = _navigationContainer.NodeDatas.FirstOrDefault(x => x.GUID == p_guid);
            if (nodeData == null || string.IsNullOrEmpty(nodeData.GUID))
            {
                return null;
            }

            // Directions are checked in the order up, down, right, left. A diagonal such as (0.5,
            // 0.5) goes up when an up exit exists. An exit whose element is not registered falls
            // through to the next direction. FirstOrDefault on the dictionary returns a default
            // pair whose Key is null.
            if (p_axis.y > 0 && !string.IsNullOrEmpty(nodeData.ExitUpGUID))
            {
                RectTransform newSelectable =
                    _selectables.FirstOrDefault(x => x.Value.ElementGUID == nodeData.ExitUpGUID).Key;
                if (newSelectable != null)
                {
                    return newSelectable;
                }
            }

            if (p_axis.y < 0 && !string.IsNullOrEmpty(nodeData.ExitDownGUID))
            {
                RectTransform newSelectable =
                    _selectables.FirstOrDefault(x => x.Value.ElementGUID == nodeData.ExitDownGUID).Key;
                if (newSelectable != null)
                {
                    return newSelectable;
                }
            }

            if (p_axis.x > 0 && !string.IsNullOrEmpty(nodeData.ExitRightGUID))
            {
                RectTransform newSelectable =
                    _selectables.FirstOrDefault(x => x.Value.ElementGUID == nodeData.ExitRightGUID).Key;
                if (newSelectable != null)
                {
                    return newSelectable;
                }
            }

            if (p_axis.x < 0 && !string.IsNullOrEmpty(nodeData.ExitLeftGUID))
            {
                RectTransform newSelectable =
                    _selectables.FirstOrDefault(x => x.Value.ElementGUID == nodeData.ExitLeftGUID).Key;
                if (newSelectable != null)
                {
                    return newSelectable;
                }
            }

            return null;
        }
    }
}   
