// Stand-in for the game engine's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts print their new text while shown; buttons take the player's clicks while reachable.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneRemapped(Dictionary<Object, Object> map);
    }

    public partial class UnityEvent : UnityEventBase
    {
        class Call { public Object target; public string method; public object arg; }
        readonly List<Call> calls = new List<Call>();
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>A persistent call, as set in the editor: a method on a script, with its argument.</summary>
        public void AddCall(Object target, string method, object arg = null) { calls.Add(new Call { target = target, method = method, arg = arg }); }
        public void Invoke()
        {
            foreach (Call c in calls.ToList()) if (c.target != null) Engine.CallMethod(c.target, c.method, c.arg);
            foreach (UnityAction a in listeners.ToList()) a();
        }
        internal override UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
        {
            UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (Call c in calls) e.calls.Add(new Call { target = (Object)Engine.Remap(c.target, map), method = c.method, arg = c.arg });
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour
    {
        /// <summary>Why the player's finger would not reach this object (a button, a scroll view) now, or null when it would.</summary>
        public string Unreachable()
        {
            if (!go.activeInHierarchy) return "not shown";
            if (!enabled || this is UI.Selectable s && !s.interactable) return "not interactable";
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c == null) continue;
                UI.GraphicRaycaster r = t.GetComponent<UI.GraphicRaycaster>();
                if (r == null || !r.enabled) return "input blocked";
                PointerEventData at = new PointerEventData(null) { position = UI.GraphicRaycaster.ScreenPoint(rectTransform_) };
                Vector2 half = ((RectTransform)t).sizeDelta * 0.5f;
                if (Math.Abs(at.position.x - Screen.width / 2f) > half.x || Math.Abs(at.position.y - Screen.height / 2f) > half.y) return "off the screen";
                foreach (GameObject o in Engine.AllObjects())
                {
                    UI.GraphicRaycaster other = o.GetComponent<UI.GraphicRaycaster>();
                    Canvas oc = o.GetComponent<Canvas>();
                    if (other == null || oc == null || oc.sortingOrder <= c.sortingOrder || !o.activeInHierarchy) continue;
                    List<RaycastResult> hits = new List<RaycastResult>();
                    other.Raycast(at, hits);
                    if (hits.Count > 0) return "input blocked by " + hits[0].gameObject.name;
                }
                return null;
            }
            return "not on a canvas";
        }
        RectTransform rectTransform_ { get { return transform as RectTransform; } }
    }

    public partial class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void Awake() { current = this; }
    }

    public partial class PointerEventData
    {
        /// <summary>
        /// The event system argument is dropped here, unlike Unity, where the event data keeps the
        /// event system it was made for.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Both dirty marks do nothing in this stub, while Unity's Graphic queues itself for a
        /// material or mesh rebuild on the canvas.
        /// </summary>
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public partial class VertexHelper { public void Clear() { } }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        Sprite spriteValue;
        /// <summary>A shown image's new sprite is printed, with its parent's name.</summary>
        public Sprite sprite
        {
            get { return spriteValue; }
            set
            {
                if (value != spriteValue && value != null && enabled && go != null && go.activeInHierarchy) Engine.Print("sprite", Path + ": " + value.name);
                spriteValue = value;
            }
        }
        string Path { get { return (transform.parent != null ? transform.parent.name + "/" : "") + name; } }
        internal override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            if (go != null && go.activeInHierarchy) Engine.Print("ui", Path + (enabled ? " shown" : " hidden"));
        }
        float fill = 1f;
        /// <summary>A shown bar's fill is printed each time it passes a tenth.</summary>
        public float fillAmount
        {
            get { return fill; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (Mathf.FloorToInt(v * 10f) != Mathf.FloorToInt(fill * 10f) && go != null && go.activeInHierarchy)
                    Engine.Print("fill", name + " " + Mathf.FloorToInt(v * 10f) * 10 + "%");
                fill = v;
            }
        }
    }

    public partial class Text : MaskableGraphic
    {
        string value = "";
        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v != this.value && go != null && go.activeInHierarchy) Engine.Print("text", name + ": " + v);
                this.value = v;
            }
        }
        internal override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            if (enabled && go != null && go.activeInHierarchy && value != "") Engine.Print("text", name + ": " + value);
        }
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void Press() { onClick.Invoke(); }
    }

    public partial class Slider : Selectable
    {
        /// <summary>
        /// Any value is stored and read back as given, unlike Unity's Slider, which clamps it to
        /// 0–1 and maps it onto value between minValue and maxValue.
        /// </summary>
        public float normalizedValue { get; set; }
    }

    public partial class ScrollRect : UIBehaviour
    {
        float vertical = 1f;
        public float verticalNormalizedPosition { get { return vertical; } set { vertical = Mathf.Clamp01(value); } }
    }

    public partial class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// The shown graphics of this canvas whose rectangle holds the screen point. A rectangle is the
        /// RectTransform's size centred on its anchored position, summed up to the canvas, which covers
        /// the screen with its centre at the screen's centre.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!enabled) return;
            Vector2 p = eventData.position;
            // Hits are appended in hierarchy order, depth first from the canvas, not sorted
            // topmost first as Unity's GraphicRaycaster sorts them, and no event camera or
            // CanvasGroup takes part.
            foreach (Graphic g in Collect(transform))
            {
                if (!g.enabled || !g.raycastTarget || !g.gameObject.activeInHierarchy) continue;
                RectTransform rt = g.rectTransform;
                if (rt == null) continue;
                Vector2 c = ScreenPoint(rt);
                if (Math.Abs(p.x - c.x) <= rt.sizeDelta.x / 2f && Math.Abs(p.y - c.y) <= rt.sizeDelta.y / 2f)
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
        /// <summary>The screen point at the centre of a UI rectangle.</summary>
        public static Vector2 ScreenPoint(RectTransform rt)
        {
            Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (Transform t = rt; t != null && t.GetComponent<Canvas>() == null; t = t.parent)
                if (t is RectTransform r) c = c + r.anchoredPosition;
            return c;
        }
        static IEnumerable<Graphic> Collect(Transform t)
        {
            foreach (Component c in t.gameObject.components) if (c is Graphic g) yield return g;
            foreach (Transform ch in t.children) foreach (Graphic g in Collect(ch)) yield return g;
        }
    }
}
