// Stands in for the Unity engine: CursorLockMode.
namespace UnityEngine
{
	public enum CursorLockMode { None, Locked }
}
