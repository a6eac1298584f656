// Stands in for the Unity engine: Debug, the console log (kept in EngineHost.Log and printed).
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(System.Exception exception) { Write("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static void Write(string line)
		{
			EngineHost.Log.Add(line);
			if (EngineHost.PrintLogs) System.Console.WriteLine(line);
		}
	}
}
