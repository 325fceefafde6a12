// Stand-in for UnityEngine.EventSystems (EventSystem, event data and pointer handler interfaces) (Unity engine is not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        protected EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Holds the UI selection. current is the most recently enabled EventSystem still enabled.
    /// The host (or a clicked UI element) sets the selection with SetSelectedGameObject.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;

        public static EventSystem current
        {
            get
            {
                for (int i = systems.Count - 1; i >= 0; i--)
                    if (systems[i] == null) systems.RemoveAt(i); else return systems[i];
                return null;
            }
            set { if (value != null) { systems.Remove(value); systems.Add(value); } }
        }

        /// <summary>Stays set until changed (or the object is destroyed), as in Unity.</summary>
        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        private void OnEnable() { systems.Remove(this); systems.Add(this); }
        private void OnDisable() { systems.Remove(this); }
    }
}
