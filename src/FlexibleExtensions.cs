/*
 * Adds one listener to an EventTrigger by wrapping the action in a new TriggerEvent entry for the
 * given event type. Each call appends a separate entry, even when the type repeats.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
public static class FlexibleExtensions
{
    public static void AddEventTrigger(this EventTrigger eventTrigger, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener(action);
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        eventTrigger.triggers.Add(entry);
    }
}
