// Stands in for the Unity engine: EventTriggerType, the events an EventTrigger entry answers.
namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerClick = 4, Drag = 5
	}
}
