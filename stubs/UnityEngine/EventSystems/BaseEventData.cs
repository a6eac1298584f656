// Stands in for the Unity engine: BaseEventData, the data passed with a UI event.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
}
