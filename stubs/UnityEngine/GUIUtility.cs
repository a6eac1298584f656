// Stands in for the Unity engine: GUIUtility; systemCopyBuffer is a clipboard kept in this process.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
