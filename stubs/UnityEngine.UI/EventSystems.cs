// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, IPointerClickHandler, PointerEventData, EventSystem, ExecuteEvents, EventTrigger): clicks delivered to the components of an object.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Input is delivered by whoever calls ExecuteEvents (the host).</summary>
    public class EventSystem : UIBehaviour
    {
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, PointerEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick(e);

        /// <summary>
        /// Calls the function on every component of an active target implementing T that is not a
        /// disabled Behaviour (checked again before each call). A handler's exception is logged; the others still run.
        /// </summary>
        public static void Execute<T>(GameObject target, PointerEventData eventData, EventFunction<T> functor)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (Component c in target.GetComponents<Component>().Where(c => c is T).ToArray())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor((T)(object)c, eventData); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }

    /// <summary>Receives the clicks on its object; derive and override.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
