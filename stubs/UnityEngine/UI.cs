// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): canvases,
// texts, images, buttons and input fields keep their state; the event system finds the UI elements
// under a screen point. A root canvas covers the screen: the host puts its RectTransform at the
// screen's centre; an element's rect is its sizeDelta (times its scale) around its position.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;

        /// <summary>True when the object is active and every canvas on it and above it is enabled.</summary>
        public static bool Shows(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Canvas c in t.gameObject.GetComponents<Canvas>()) if (!c.enabled) return false;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        [SerializeField] string m_Text = "";

        /// <summary>Setting the text raises onValueChanged when it changes, as typing does.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// <summary>Every shown UI graphic (raycast target) whose screen rect holds the pointer.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic g in Object.FindObjectsOfType<UI.Graphic>().Reverse())
            {
                if (!g.raycastTarget || !g.enabled || !Canvas.Shows(g.gameObject)) continue;
                RectTransform rt = g.rectTransform;
                Vector3 s = rt.lossyScale, p = rt.position;
                Rect r = new Rect(p.x - rt.sizeDelta.x * s.x / 2, p.y - rt.sizeDelta.y * s.y / 2, rt.sizeDelta.x * s.x, rt.sizeDelta.y * s.y);
                if (r.Contains(eventData.position)) raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
