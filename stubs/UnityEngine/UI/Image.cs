// Stands in for the Unity engine: UI Image, a coloured sprite (nothing is drawn).
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Image : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}
}
