// Stands in for the Unity engine: Time, advanced by the host's fixed delta time each frame.
namespace UnityEngine
{
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
		internal static void Reset() { deltaTime = 0f; time = 0f; frameCount = 0; }
	}
}
