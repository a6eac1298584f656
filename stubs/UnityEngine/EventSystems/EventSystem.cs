// Stands in for the Unity engine: EventSystem, which tracks the selected UI object. Nothing is drawn, so the
// pointer is never over a UI object; the host selects an object with SetSelectedGameObject, as a click would.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		GameObject selected;

		public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
