// Stands in for the Unity engine: Screen, whose size is what the host sets (EngineHost.ScreenWidth/ScreenHeight).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}
}
