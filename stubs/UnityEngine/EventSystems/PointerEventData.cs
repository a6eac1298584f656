// Stands in for the Unity engine: PointerEventData, a pointer (mouse or touch) event; the host fills it in.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 delta { get; set; }
	}
}
