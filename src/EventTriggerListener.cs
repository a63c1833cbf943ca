using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Click relay for any UI object, with a free parameter the click handler can read back.
/// </summary>
public class EventTriggerListener : EventTrigger {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public object parameter;

	//-----------------------------Methods-----------------------------
	/// <summary>
	/// Returns the object's listener, adding one the first time.
	/// </summary>
	public static EventTriggerListener Get(GameObject go) {
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null) {
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	/// <summary>
	/// A click reaches onClick only while the object's Selectable, if it has one, is
	/// interactable; panels lock their toggles and buttons that way.
	/// </summary>
	public override void OnPointerClick(PointerEventData eventData) {
		Selectable selectable = GetComponent<Selectable>();
		if (selectable != null && !selectable.interactable) {
			return;
		}

		if (onClick != null) {
			onClick(gameObject);
		}
	}
}
