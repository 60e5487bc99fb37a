using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace ElleLia.Helpers
{
    /// <summary>
    /// Asks the UI what lies under the pointer.
    /// </summary>
    public static class RayCheckers
    {
        /// <summary>
        /// The UI objects under the mouse pointer, front-most first, as the current EventSystem's raycasters
        /// see them. Empty when there is no EventSystem or no mouse.
        /// </summary>
        public static List<GameObject> GetUiElementsUnderMouse()
        {
            List<GameObject> elements = new List<GameObject>();
            EventSystem eventSystem = EventSystem.current;
            Mouse mouse = Mouse.current;

            if (eventSystem == null || mouse == null)
            {
                return elements;
            }

            PointerEventData pointerData = new PointerEventData(eventSystem)
            {
                position = mouse.position.ReadValue()
            };
            List<RaycastResult> results = new List<RaycastResult>();

            eventSystem.RaycastAll(pointerData, results);

            foreach (RaycastResult result in results)
            {
                elements.Add(result.gameObject);
            }

            return elements;
        }
    }
}
