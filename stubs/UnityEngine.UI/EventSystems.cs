// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, pointer handler interfaces, event data, EventSystem, ExecuteEvents, EventTrigger): pointer events delivered to the components of an object.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: the Unity messages as overridable methods.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;

        /// <summary>
        /// The object's RectTransform. UI components require one, as in Unity: a plain Transform is
        /// swapped for a RectTransform the first time it is asked for.
        /// </summary>
        internal RectTransform EnsureRectTransform()
        {
            if (transform is RectTransform rt) return rt;
            return (RectTransform)gameObject.AddComponent(typeof(RectTransform));
        }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        /// <summary>Set by a handler that consumed the event.</summary>
        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }

        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position of the pointer now.</summary>
        public Vector2 position { get; set; }
        /// <summary>Change of position since the last frame.</summary>
        public Vector2 delta { get; set; }
        /// <summary>Screen position where the press began.</summary>
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; } = InputButton.Left;
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public int pointerId { get; set; } = -1;
        /// <summary>The object that received the press.</summary>
        public GameObject pointerPress { get; set; }
        public bool eligibleForClick { get; set; }
    }

    /// <summary>Only keeps `current`; input is delivered by whoever calls ExecuteEvents (the host).</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        /// <summary>The last enabled EventSystem (null once it is disabled or destroyed).</summary>
        public static EventSystem current
        {
            get => s_Current != null ? s_Current : null;
            set => s_Current = value;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Current = this;
        }

        protected override void OnDisable()
        {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
            base.OnDisable();
        }

        internal static void ResetStatics() { s_Current = null; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data is T t) return t;
            throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}",
                data == null ? "null" : data.GetType().Name, typeof(T).Name));
        }

        private static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler =
            (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler =
            (handler, data) => handler.OnPointerDown(ValidateEventData<PointerEventData>(data));
        private static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler =
            (handler, data) => handler.OnPointerUp(ValidateEventData<PointerEventData>(data));

        public static EventFunction<IPointerClickHandler> pointerClickHandler => s_PointerClickHandler;
        public static EventFunction<IPointerDownHandler> pointerDownHandler => s_PointerDownHandler;
        public static EventFunction<IPointerUpHandler> pointerUpHandler => s_PointerUpHandler;

        /// <summary>
        /// Components of an active object that implement T and are able to take events: a Behaviour
        /// must be active and enabled, other components always can.
        /// </summary>
        private static List<T> GetHandlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy) return list;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(handler);
            }
            return list;
        }

        /// <summary>
        /// Calls the function on every component of target implementing T (the list is taken before
        /// the first call). An exception in one handler is logged and the others still run.
        /// Returns whether any handler was called.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            var handlers = GetHandlers<T>(target);
            foreach (T handler in handlers)
            {
                // A handler may disable or destroy the others; skip those as Unity would.
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler =>
            GetHandlers<T>(go).Count > 0;

        /// <summary>The first object from root upward that has a handler for T, or null.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (Transform t = root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        /// <summary>Executes on the first object from root upward that handles T; returns it or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            GameObject handlerObject = GetEventHandler<T>(root);
            if (handlerObject == null) return null;
            Execute(handlerObject, eventData, functor);
            return handlerObject;
        }
    }

    /// <summary>Receives the pointer events of its object; derive and override the ones wanted.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }
}
