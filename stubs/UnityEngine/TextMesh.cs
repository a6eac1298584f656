// Stands in for the Unity engine: TextMesh, text shown in the world (its text is in the scene dump).
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}
}
