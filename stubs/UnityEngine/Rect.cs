// Stands in for the Unity engine: Rect. Only its size is read (Texture2D.ReadPixels).
namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }

		public float width { get; }
		public float height { get; }
	}
}
