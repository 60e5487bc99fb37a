/*
 * Wraps one RectTransform of a UI panel, tracking active and selected state and raising select and
 * unselect events. A fixed element reports its own transform, while a runtime-expanding one
 * instantiates prefab copies under a parent and selects among them through
 * CurrentSelectedRuntimeElement, with directional lookup by anchored position. Selecting needs the
 * element to be active, and deactivating unselects first. Named Behaviour references stored on the
 * element can be fetched by type and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    [Serializable]
    public class UiElement
    {
        /// <summary>
        /// Set in the constructor and serialized, so the identifier is kept with the saved data.
        /// </summary>
        [SerializeField] [HideInInspector] string _elementGUID;
        [SerializeField] internal Architecture.Data.UshortID ElementID;
        [SerializeField] RectTransform _transform;
        [SerializeField] bool _isSelectable;
        [SerializeField] bool _isRuntimeExpanding;
        [SerializeField] ElementReferences[] _elementReferences;

        [Serializable]
        public struct ElementReferences
        {
            [SerializeField] internal string RefName;
            [SerializeField] internal Behaviour Reference;
        }

        [SerializeField] GameObject _runtimePrefab;
        [SerializeField] RectTransform _runtimeInCreateTransform;

        internal bool IsSelectable => _isSelectable;
        public List<RectTransform> RuntimeElements => _runtimeElements;

        bool _isSelected;
        bool _isActive;

        readonly List<RectTransform> _runtimeElements = new List<RectTransform>();
        internal string ElementGUID => _elementGUID;
        internal string ElementHexID => ElementID.ToHex();
        internal bool IsRuntimeExpanding => _isRuntimeExpanding;
        public RectTransform Transform => _transform;
        public GameObject RuntimePrefab => _runtimePrefab;
        /// <summary>
        /// Empty string when no transform is assigned, so callers never read a name from a missing
        /// object.
        /// </summary>
        internal string ElementName => _transform != null ? _transform.name : string.Empty;

        public event Action<int, RectTransform> OnSelect;
        public event Action<int, RectTransform> OnUnSelect;

        public event Action<RectTransform> OnRuntimeAddElement;
        public event Action<RectTransform> OnRuntimeRemoveElement;

        RectTransform _currentSelectedRuntimeElement;
        /// <summary>
        /// The setter ignores a repeated value and raises OnUnSelect for the old item before
        /// OnSelect for the new one; assigning null only unselects.
        /// </summary>
        internal RectTransform CurrentSelectedRuntimeElement
        {
            get { return _currentSelectedRuntimeElement; }
            set
            {
                if (_currentSelectedRuntimeElement == value)
                    return;
                
                if (_currentSelectedRuntimeElement != null)
                    OnUnSelect?.Invoke(ElementID.Value, _currentSelectedRuntimeElement);
                if (value != null)
                    OnSelect?.Invoke(ElementID.Value, value);
                _currentSelectedRuntimeElement = value;
            }
        }

        /// <summary>
        /// Setting true on an inactive element is ignored; Select and UnSelect do the actual work
        /// and their own checks.
        /// </summary>
        internal bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (!_isActive && value) return;
                if (value)
                {
                    Select();
                    return;
                }

                UnSelect();
            }
        }

        internal bool IsActive
        {
            get => _isActive;
            set
            {
                // A selected element is unselected before it goes inactive, so subscribers get
                // OnUnSelect and no inactive element stays selected.
                if (!value && _isSelected) 
                    UnSelect();
                _isActive = value;
            }
        }

        public UiElement()
        {
            _elementGUID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Assigning null drops every subscriber at once, detaching listeners from this element.
        /// </summary>
        internal void Dispose()
        {
            OnSelect = null;
            OnUnSelect = null;
            OnRuntimeAddElement = null;
            OnRuntimeRemoveElement = null;
        }

        /// <summary>
        /// Gathers every child Behaviour, inactive ones included, whose runtime type equals that of
        /// p_reference exactly (subclasses do not match), names each by its full type name and puts
        /// the new entries ahead of the existing ones.
        /// </summary>
        void SetReferencesByFindInPanel(Behaviour p_reference)
        {
            var list = _transform.gameObject.GetComponentsInChildren<Behaviour>(true);
            List<ElementReferences> newElementReferences = new List<ElementReferences>();
            for (int i = 0; i < list.Length; i++)
            {
                if(list[i].GetType() == p_reference.GetType()) 
                    newElementReferences.Add(new ElementReferences(){RefName = list[i].GetType().ToString(), Reference = list[i]});
            }

            newElementReferences.AddRange(_elementReferences);
            _elementReferences = newElementReferences.ToArray();
        }
        
        void Select()
        {
            // For a runtime-expanding element only the flag changes; the events for its items come
            // from CurrentSelectedRuntimeElement.
            if (!_isSelectable || _isSelected) return;
            _isSelected = true;
            if (_isRuntimeExpanding) return;
            OnSelect?.Invoke(ElementID.Value, _transform);
        }

        void UnSelect()
        {
            if (!_isSelectable || !_isSelected) return;
            _isSelected = false;
            if(_isRuntimeExpanding) return;
            OnUnSelect?.Invoke(ElementID.Value, _transform);
        }

        public RectTransform AddRuntimeElement()
        {
            // Returns null for elements that are not runtime-expanding.
            if (!_isRuntimeExpanding) 
                return null;
            RectTransform newTransform = UnityEngine.Object.Instantiate(_runtimePrefab).GetComponent<Transform>() as RectTransform;
            newTransform.SetParent(_runtimeInCreateTransform);
            // Reparenting keeps world position, which can change local scale, so scale is reset to
            // one.
            newTransform.localScale = Vector3.one;
            _runtimeElements.Add(newTransform);
            OnRuntimeAddElement?.Invoke(newTransform);
            return newTransform;
        }

        public void DestroyRuntimeElement(RectTransform p_runtimeElement)
        {
            // Items this element did not create are ignored.
            if (!_isRuntimeExpanding || !_runtimeElements.Contains(p_runtimeElement)) 
                return;
            _runtimeElements.Remove(p_runtimeElement);
            // The selected item is unselected before it goes, so no selection outlives its item.
            if (_currentSelectedRuntimeElement == p_runtimeElement)
                CurrentSelectedRuntimeElement = null;
            // The remove event still fires after Destroy is requested, because Unity destroys the
            // object only at the end of the frame.
            UnityEngine.Object.Destroy(p_runtimeElement.gameObject);
            OnRuntimeRemoveElement?.Invoke(p_runtimeElement);
        }

        public void DestroyAllRuntimeElements()
        {
            if (!_isRuntimeExpanding || _runtimeElements.Count == 0) 
                return;

            // Clearing the selection first raises OnUnSelect once for the selected item before
            // anything is destroyed.
            CurrentSelectedRuntimeElement = null;
            for (int i = 0; i < _runtimeElements.Count; i++)
            {
                OnRuntimeRemoveElement?.Invoke(_runtimeElements[i]);
                UnityEngine.Object.Destroy(_runtimeElements[i].gameObject);
            }
            _runtimeElements.Clear();
        }

        /// <summary>
        /// Compares straight-line world distances; returns null with no runtime items, and a tie
        /// keeps the earlier item because the comparison is strict.
        /// </summary>
        internal RectTransform GetNearestRuntimeElement(RectTransform p_checker)
        {
            RectTransform currentNearestRectTransform = null;
            float currentNearestDistance = float.MaxValue;
            for (int i = 0; i < _runtimeElements.Count; i++)
            {
                float newDistance = Vector3.Distance(p_checker.position, _runtimeElements[i].position);
                if (newDistance < currentNearestDistance)
                {
                    currentNearestDistance = newDistance;
                    currentNearestRectTransform = _runtimeElements[i];
                }
            }
            return currentNearestRectTransform;
        }

        /// <summary>
        /// Needs a selected runtime item. Horizontal input looks only at items in the same row and
        /// vertical input only at the same column, both by exact float equality, and x wins when
        /// both axes are non-zero. With the selected item at x 100 and row items at 0, 200 and 300,
        /// right returns 200 and left returns 0.
        /// </summary>
        internal RectTransform GetNextRuntimeElementByInput(Vector2 p_inputAxis)
        {
            if (p_inputAxis.x != 0)
            {
                List<RectTransform> list = _runtimeElements.Where(x => x.anchoredPosition.y == _currentSelectedRuntimeElement.anchoredPosition.y).ToList();
                list.Remove(_currentSelectedRuntimeElement);
                if (p_inputAxis.x > 0)
                {
                    // Items at the same x as the selection are kept, so they can be chosen before
                    // items further right.
                    list.RemoveAll(x => x.anchoredPosition.x < _currentSelectedRuntimeElement.anchoredPosition.x);
                    list = list.OrderBy(x => x.anchoredPosition.x).ToList();
                    if (list.Count <= 0)
                        return null;
                    return list[0];
                }

                list.RemoveAll(x => x.anchoredPosition.x > _currentSelectedRuntimeElement.anchoredPosition.x);
                list = list.OrderBy(x => x.anchoredPosition.x).ToList();
                if (list.Count <= 0)
                    return null;
                // After the ascending sort, the last item is the nearest one on the left.
                return list[^1];
            }
        
            if (p_inputAxis.y != 0)
            {
                List<RectTransform> list = _runtimeElements.Where(x => x.anchoredPosition.x == _currentSelectedRuntimeElement.anchoredPosition.x).ToList();
                list.Remove(_currentSelectedRuntimeElement);
                if (p_inputAxis.y > 0)
                {
                    // Anchored y grows upward, so up input picks the lowest item above the
                    // selection.
                    list.RemoveAll(x => x.anchoredPosition.y < _currentSelectedRuntimeElement.anchoredPosition.y);
                    list = list.OrderBy(x => x.anchoredPosition.y).ToList();
                    if (list.Count <= 0)
                        return null;
                    return list[0];
                }
            
                list.RemoveAll(x => x.anchoredPosition.y > _currentSelectedRuntimeElement.anchoredPosition.y);
                list = list.OrderBy(x => x.anchoredPosition.y).ToList();
                if (list.Count <= 0)
                    return null;
                return list[^1];
            }

            return null;
        }

        /// <summary>
        /// Keeps references of type T, then those whose name matches exactly; returns an empty list
        /// when none match.
        /// </summary>
        public List<T> GetAllReferencesOfTypeByName<T>(string p_refName) where T : MonoBehaviour
        {
            List<ElementReferences> list = _elementReferences.Where(x => x.Reference is T).ToList();
            List<T> returnList = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                if(list[i].RefName == p_refName)
                    returnList.Add(list[i].Reference as T);
            }
            return returnList;
        }

        /// <summary>
        /// Returns every reference of type T in stored order, or an empty array.
        /// </summary>
        public T[] GetAllReferencesOfType<T>() where T : Behaviour
        {
            List<ElementReferences> list =  _elementReferences.Where(x => x.Reference is T).ToList();
            List<T> returnList = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                returnList.Add(list[i].Reference as T);
            }
            return returnList.ToArray();
        }
        
        public T GetReference<T>(string p_name) where T : Behaviour
        {
            // On no match FirstOrDefault yields a default struct whose Reference is null, so the
            // method returns null instead of throwing.
            Behaviour item = _elementReferences.FirstOrDefault(x => x.RefName == p_name && x.Reference is T).Reference;
            if(item != null)
                return (T)item;
            return default;
        }
    }
}
