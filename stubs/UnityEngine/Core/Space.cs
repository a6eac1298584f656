// Stands in for the Unity engine: Space.
namespace UnityEngine
{
	public enum Space { World, Self }
}
