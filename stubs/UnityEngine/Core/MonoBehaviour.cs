// Stands in for the Unity engine: MonoBehaviour, the base of every script (Invoke, coroutines, print).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Invoke passes EngineHost a repeat rate of -1 to mark a one-shot call.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Messages.Invoke(this, methodName, value, value != null);
			return EngineHost.StartCoroutine(this, routine);
		}
	}
}
