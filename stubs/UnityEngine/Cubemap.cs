// Stands in for the Unity engine: Cubemap, six faces a camera would draw into (they stay blank).
namespace UnityEngine
{
	public class Cubemap : Texture
	{
	}
}
