// Stands in for the Unity engine: an operation a coroutine waits on until it is done.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get { return true; } }
	}
}
