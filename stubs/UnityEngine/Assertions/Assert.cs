// Stands in for the Unity engine: UnityEngine.Assertions.Assert (the scripts only import the namespace).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
