// Stands in for the Unity engine: UnityEvent<T0>, an event with one argument.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> call in RuntimeCalls<UnityAction<T0>>()) call(arg0); }
	}
}
