// Stands in for the Unity engine: Sprite, an image asset given to UI (nothing is drawn).
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
