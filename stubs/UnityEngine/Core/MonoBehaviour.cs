// Stands in for the Unity engine: MonoBehaviour, the base of every script (Invoke, coroutines, print).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Messages.Invoke(this, methodName, value, value != null);
			return EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName, null); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, null, routine); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null, null); }
	}
}
