// Stands in for the Unity engine: Cursor, the mouse pointer's visibility and lock (only kept, nothing is shown).
namespace UnityEngine
{
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
