// Stands in for the Unity engine: UnityEvent, an event with no argument.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction call in RuntimeCalls<UnityAction>()) call(); }
	}
}
