// Part of the plain stand-in for the Unity engine (not the engine itself): the host dispatches the pointer events.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly System.Collections.Generic.List<EventSystem> enabledSystems = new System.Collections.Generic.List<EventSystem>();
        static EventSystem currentSystem;

        // The last EventSystem that became enabled.
        public static EventSystem current
        {
            get { return currentSystem; }
            set
            {
                currentSystem = value;
                if (value == null) enabledSystems.Clear();
            }
        }

        // Whether the pointer is over UI, as the host said for this frame.
        public bool IsPointerOverGameObject() { return Engine.input.pointerOverUI; }

        internal void EnabledChanged(bool on)
        {
            enabledSystems.Remove(this);
            if (on)
            {
                enabledSystems.Add(this);
                currentSystem = this;
            }
            else if (currentSystem == this || (object)currentSystem == this)
                currentSystem = enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is ignored and not kept, unlike Unity's BaseEventData, which
        /// stores it for properties such as currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public Vector2 position;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
