// Stands in for the Unity engine: TextureFormat.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
}
