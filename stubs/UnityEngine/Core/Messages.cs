// Stands in for the Unity engine: calls script methods by name, as SendMessage, Invoke and the life cycle do.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Methods are looked up by name through reflection on each call, from the script's own type up
	/// to MonoBehaviour.
	/// </summary>
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo Find(Type type, string methodName, bool withValue)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(All | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName && m.GetParameters().Length <= 1).ToArray();
				MethodInfo best = candidates.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? candidates.FirstOrDefault();
				if (best != null) return best;
			}
			return null;
		}

		internal static object Invoke(Component target, string methodName, object value, bool withValue)
		{
			MethodInfo m = Find(target.GetType(), methodName, withValue);
			if (m == null) throw new MissingMethodException(target.GetType().Name, methodName);
			return Call(target, m, value);
		}

		internal static object Call(Component target, MethodInfo m, object value)
		{
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}

		internal static void Send(GameObject go, string methodName, object value, bool withValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Find(c.GetType(), methodName, withValue);
				if (m == null) continue;
				received = true;
				Call(c, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if (!go.activeInHierarchy) return;
			// The caller's options are dropped, so a broadcast that no component answers logs
			// nothing, unlike Unity with RequireReceiver, which logs an error.
			Send(go, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in go.transform.children.ToArray()) Broadcast(child.gameObject, methodName, value, options);
		}
	}
}
