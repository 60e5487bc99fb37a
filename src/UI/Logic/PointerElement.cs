/*
 * Tracks whether the pointer is over this object through the event system's enter and exit
 * callbacks, and tells subscribers each time that changes. Disabling or destroying the object
 * while the pointer is over it raises the exit event as well, so listeners are not left holding an
 * entered state. Destroying it also drops every subscriber.
 */
using System;
using UnityEngine;
using EventSystems = UnityEngine.EventSystems;

namespace ElleLia.Core.UI.Logic
{
    public class PointerElement : MonoBehaviour, EventSystems.IPointerEnterHandler, EventSystems.IPointerExitHandler
    {
        private bool _isEntered;

        public bool IsEntered => _isEntered;

        public event Action<PointerElement> OnEntered;
        public event Action<PointerElement> OnExited;
        
        private void OnDestroy()
        {
	        if (_isEntered)
	        {
		        Exit();
	        }
	        
	        // Subscribers are cleared only after the final Exit, so they still receive that last
	        // exit event.
	        OnEntered = default;
	        OnExited = default;
        }

        private void OnDisable()
        {
	        if (_isEntered)
	        {
		        Exit();
	        }
        }

        public void OnPointerEnter(EventSystems.PointerEventData p_eventData)
        {
	        Enter();
        }

        public void OnPointerExit(EventSystems.PointerEventData p_eventData)
        {
            Exit();
        }
        
        private void Enter()
        {
	        _isEntered = true;
	        
	        OnEntered?.Invoke(this);
        }

        private void Exit()
        {
	        _isEntered = false;
	        
	        OnExited?.Invoke(this);
        }
    }
}
