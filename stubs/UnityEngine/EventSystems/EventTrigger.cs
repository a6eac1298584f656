// Stands in for the Unity engine: EventTrigger, a list of (event type, callback) entries. Nothing raises pointer
// events by itself here: the host calls OnDrag with the event data, as the event system would.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> entries = new List<Entry>();

		public List<Entry> triggers { get { return entries; } set { entries = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			for (int i = 0; i < entries.Count; i++)
				if (entries[i].eventID == id && entries[i].callback != null) entries[i].callback.Invoke(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
	}
}
