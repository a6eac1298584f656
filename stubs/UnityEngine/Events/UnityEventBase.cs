// Stands in for the Unity engine: UnityEventBase, the listeners behind every UnityEvent.
// Listeners added by AddListener belong to this object only: Instantiate does not copy them, as in Unity.
// AddPersistentListener is the stand-in's own: a scene builder wires a public method by name, with an optional
// fixed argument, as the inspector does; Instantiate copies those and re-points targets inside the copied tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> runtimeCalls;
		List<Object> persistentTargets = new List<Object>();
		List<string> persistentMethods = new List<string>();
		List<object> persistentArguments = new List<object>();

		List<Delegate> Calls { get { return runtimeCalls ?? (runtimeCalls = new List<Delegate>()); } }

		protected void AddCall(Delegate call) { Calls.Add(call); }

		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			persistentTargets.Add(target); persistentMethods.Add(methodName); persistentArguments.Add(argument);
		}

		protected void InvokePersistent(params object[] args)
		{
			for (int i = 0; i < persistentTargets.Count; i++)
			{
				Object target = persistentTargets[i];
				if (target == null) continue;
				int want = persistentArguments[i] != null || args.Length > 0 ? 1 : 0;
				MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.Where(x => x.Name == persistentMethods[i] && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length != want).First();
				object[] call = m.GetParameters().Length == 0 ? null : new[] { persistentArguments[i] ?? args.FirstOrDefault() };
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, call, null);
			}
		}

		protected List<T> RuntimeCalls<T>() where T : Delegate { return Calls.Cast<T>().ToList(); }
	}
}
