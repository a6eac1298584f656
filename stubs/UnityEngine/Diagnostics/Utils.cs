// Stands in for the Unity engine: UnityEngine.Diagnostics.Utils (the scripts only import the namespace).
namespace UnityEngine.Diagnostics
{
	public static class Utils
	{
	}
}
