// Stand-in for Unity UI (UnityEngine.UI), its event system (UnityEngine.EventSystems) and UnityEvent
// (UnityEngine.Events): the fields the scripts set, button listeners, and pointer state from the host.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates Unity UI components, the event system and UnityEvent as plain fields and a listener
    /// list; pointer hover comes from the host's Engine.PointerTarget rather than from raycasts.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth;
        public float minHeight;
        public float preferredWidth;
        public float preferredHeight;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this) { current = null; }
        }

        /// <summary>True while the pointer is on a live UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            GameObject target = Engine.PointerTarget;
            return target != null && target.activeInHierarchy && target.transform is RectTransform;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, whereas Unity's BaseEventData keeps it to
        /// supply currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                if (call != null) { call(); }
            }
        }

        internal UnityEvent Copy()
        {
            var copy = new UnityEvent();
            copy.listeners.AddRange(listeners);
            return copy;
        }
    }
}
