// Stands in for the Unity engine: SceneManager, loading the scenes the host registered.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { EngineHost.LoadScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(EngineHost.sceneIndices[sceneName]); }
	}
}
