// Stands in for the Unity engine: the base of every engine object (name, life, Instantiate, Destroy, Find).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Base of all engine objects here; a destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		internal bool dontDestroyOnLoad;
		string objectName = "";
		static int nextInstanceID = 1;
		readonly int instanceID = nextInstanceID++;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return instanceID; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation, true); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) EngineHost.ScheduleDestroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A call on a child marks its whole root here, unlike Unity, which warns that this
			// works only for root objects.
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t && (!(c is Behaviour b) || b.enabled)) found.Add(t);
			}
			return found.ToArray();
		}
	}
}
