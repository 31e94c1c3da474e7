// Stand-in for UnityEngine.EventSystems (not the real event system): event data, handler interfaces, EventTrigger and the host's pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem; UI input needs one, as in Unity.</summary>
        public static EventSystem current
        {
            get { s_Systems.RemoveAll(e => e == null || !e.isActiveAndEnabled); return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        void OnDisable() { s_Systems.Remove(this); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

    /// <summary>Takes every pointer event (so it also stops them going to parents) and calls the entries for its type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in m_Delegates.ToArray()) if (e.eventID == id) e.callback?.Invoke(data);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    /// <summary>Host: one finger on the UI, dispatched as Unity's touch input module does (enter, down, drag, up, click, exit).
    /// The object pressed is named (no geometry): the pointer is taken to stay over it until release.</summary>
    internal static class UiInput
    {
        const float DragThreshold = 10f; // EventSystem.pixelDragThreshold's default
        static PointerEventData s_Pointer;

        /// <summary>The object a raycast at `go` would hit: null when it or a parent is inactive, when there is no EventSystem
        /// or a CanvasGroup above blocks raycasts; a Graphic that is off or not a raycast target passes the hit to its parent.</summary>
        internal static GameObject HitTarget(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || EventSystem.current == null) return null;
            var t = go.transform;
            for (; t != null; t = t.parent)
            {
                var g = t.GetComponent<Graphic>();
                if (g == null || g.raycastTarget && g.enabled) break;
            }
            if (t == null) return null;
            for (var p = t; p != null; p = p.parent)
                foreach (var cg in p.GetComponents<CanvasGroup>()) if (cg.enabled && !cg.blocksRaycasts) return null;
            return t.gameObject;
        }

        /// <summary>Host: can the player press this (active, enabled, interactable, no CanvasGroup forbidding it)?</summary>
        internal static bool CanPress(Selectable s) { return s != null && s.IsActive() && s.IsInteractable() && HitTarget(s.gameObject) != null; }

        /// <summary>Host: press and release over `go`. False when nothing there takes the pointer.</summary>
        internal static bool Click(GameObject go)
        {
            if (!Press(go, go != null ? (Vector2)go.transform.position : Vector2.zero)) return false;
            Release();
            return true;
        }

        /// <summary>Host: press over `go` at `from`, move to `to`, release.</summary>
        internal static bool Drag(GameObject go, Vector2 from, Vector2 to)
        {
            if (!Press(go, from)) return false;
            Move(to);
            Release();
            return true;
        }

        internal static bool Press(GameObject go, Vector2 position)
        {
            if (s_Pointer != null) Release();
            var hit = HitTarget(go);
            if (hit == null) return false;
            var p = s_Pointer = new PointerEventData(EventSystem.current)
            {
                position = position, pressPosition = position, eligibleForClick = true, clickCount = 1, pointerEnter = hit, rawPointerPress = hit
            };
            for (var t = hit.transform; t != null; t = t.parent) Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(p));
            var down = Handler<IPointerDownHandler>(hit);
            Execute<IPointerDownHandler>(down, h => h.OnPointerDown(p));
            p.pointerPress = down ?? Handler<IPointerClickHandler>(hit);
            p.pointerDrag = Handler<IDragHandler>(hit);
            return true;
        }

        internal static void Move(Vector2 position)
        {
            var p = s_Pointer;
            if (p == null) return;
            p.delta = position - p.position;
            p.position = position;
            if (p.pointerDrag == null || p.delta.sqrMagnitude == 0f) return;
            if (!p.dragging && (position - p.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
                p.dragging = true;
            }
            if (!p.dragging) return;
            if (p.pointerPress != p.pointerDrag)
            {
                Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                p.eligibleForClick = false;
                p.pointerPress = null;
                p.rawPointerPress = null;
            }
            Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
        }

        internal static void Release()
        {
            var p = s_Pointer;
            if (p == null) return;
            s_Pointer = null;
            Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
            if (p.pointerPress != null && p.eligibleForClick && p.pointerPress == Handler<IPointerClickHandler>(p.pointerEnter))
                Execute<IPointerClickHandler>(p.pointerPress, h => h.OnPointerClick(p));
            p.eligibleForClick = false;
            p.pointerPress = null;
            p.rawPointerPress = null;
            if (p.pointerDrag != null && p.dragging) Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            p.dragging = false;
            p.pointerDrag = null;
            // a touch that lifts leaves its object (Unity sends this exit up the hierarchy to the first handler)
            Execute<IPointerExitHandler>(Handler<IPointerExitHandler>(p.pointerEnter), h => h.OnPointerExit(p));
            p.pointerEnter = null;
        }

        static bool Takes<T>(Component c) { return c is T && (!(c is Behaviour b) || b.isActiveAndEnabled); }

        /// <summary>ExecuteEvents.Execute: every active and enabled component of `go` implementing T.</summary>
        static void Execute<T>(GameObject go, Action<T> send)
        {
            if (go == null) return;
            var list = new List<T>();
            foreach (var c in go.GetComponents<Component>()) if (Takes<T>(c)) list.Add((T)(object)c);
            foreach (var h in list) send(h);
        }

        /// <summary>ExecuteEvents.GetEventHandler: the first object from `go` up that has a component taking T.</summary>
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>()) if (Takes<T>(c)) return t.gameObject;
            return null;
        }
    }
}
