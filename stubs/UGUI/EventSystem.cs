// Stand-in for uGUI's event system (com.unity.ugui, UnityEngine.EventSystems; not rebuilt): the
// current EventSystem with its selection and navigation flag, pointer event data, the pointer and
// drag handler interfaces, and RaycastAll, which asks every enabled raycaster what lies under a
// screen point. Nothing sends pointer or drag events by itself: the host calls the handlers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;

        [field: SerializeField] public bool sendNavigationEvents { get; set; } = true;
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>The one set last, while it is enabled on an active object; else the first such EventSystem made.</summary>
        public static EventSystem current
        {
            get => s_current != null && s_current.isActiveAndEnabled
                ? s_current
                : Lifecycle.Live.OfType<EventSystem>().FirstOrDefault(p_system => p_system.isActiveAndEnabled);
            set => s_current = value;
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        /// <summary>Clears the list, then each enabled raycaster, oldest first, adds its hits front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in Lifecycle.Live.OfType<BaseRaycaster>().ToArray())
            {
                if (raycaster.isActiveAndEnabled) raycaster.Raycast(eventData, raycastResults);
            }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; internal set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        /// <summary>Adds what lies under the event's position, front-most first.</summary>
        internal abstract void Raycast(PointerEventData p_eventData, List<RaycastResult> p_results);
    }

    public class BaseEventData
    {
        /// <summary>The stand-in reads nothing from the event system.</summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Screen position in pixels.</summary>
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
