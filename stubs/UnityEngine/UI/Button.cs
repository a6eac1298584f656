// Stands in for the Unity engine: UI Button; the host clicks it with onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();
	}
}
