/*
 * Moves Target by the pointer's drag delta for the frame, hooked through the required
 * EventTrigger. The delta is in screen pixels and is applied as a local-space translation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))] 

public class FlexibleDraggableObject : MonoBehaviour {

	public GameObject Target;
	
	private EventTrigger _eventTrigger;

	void Start ()
	{
		_eventTrigger = GetComponent<EventTrigger>();
		_eventTrigger.AddEventTrigger(OnDrag, EventTriggerType.Drag);
	}

	void OnDrag(BaseEventData data)
	{
		var pointerData = (PointerEventData) data;
		Target.transform.Translate(pointerData.delta);
	}
}
