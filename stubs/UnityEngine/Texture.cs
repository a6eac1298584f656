// Stands in for the Unity engine: Texture, the base of the image types (its size).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int widthValue, heightValue;

		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
	}
}
