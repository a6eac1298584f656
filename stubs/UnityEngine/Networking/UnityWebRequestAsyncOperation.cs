// Stands in for the Unity engine: UnityWebRequestAsyncOperation, what a coroutine yields to wait for a web request.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest request;

		public override bool isDone { get { return request.isDone; } }
	}
}
