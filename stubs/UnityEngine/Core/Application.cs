// Stands in for the Unity engine: Application (platform and version as the host sets them; OpenURL is recorded).
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return EngineHost.Version; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); System.Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
	}
}
