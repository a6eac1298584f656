// Stands in for the Unity engine: waits until the end of the frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
