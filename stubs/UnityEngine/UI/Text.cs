// Stands in for the Unity engine: UI Text, a label; its text is what the host's scene dump shows.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Text : MonoBehaviour
	{
		string textValue = "";

		public string text { get { return textValue; } set { textValue = value ?? ""; } }
	}
}
