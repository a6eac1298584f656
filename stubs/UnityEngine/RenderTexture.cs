// Stands in for the Unity engine: RenderTexture, a texture a camera would draw into (it stays blank).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { widthValue = width; heightValue = height; }

		public static RenderTexture active { get; set; }
	}
}
