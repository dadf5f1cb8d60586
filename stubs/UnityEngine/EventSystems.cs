// Stand-in for Unity's EventSystem and pointer events: the console host sets whether the pointer is over UI
// and sends pointer enter, down, up and exit to the object it clicks, presses or releases, as a touch would.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem instance;
        public int pixelDragThreshold = 10;
        /// <summary>Stand-in's own: what IsPointerOverGameObject answers, set by the host and tests.</summary>
        public bool pointerOverUI;

        /// <summary>The scene's event system; one is made on first use when there is none.</summary>
        public static EventSystem current
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<EventSystem>();
                if (instance == null) instance = new GameObject("EventSystem").AddComponent<EventSystem>();
                return instance;
            }
            set => instance = value;
        }

        public bool IsPointerOverGameObject() => pointerOverUI;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
