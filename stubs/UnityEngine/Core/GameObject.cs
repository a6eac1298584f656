// Stands in for the Unity engine: GameObject (components, name, tag, layer, active state, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Tags are plain strings here: setting, comparing or finding any tag works like any other
	/// string, unlike Unity, which throws or logs an error for a tag not defined in the project.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool activeSelfValue = true;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineHost.buildingPrefab;
			AddComponentInternal(typeof(Transform), false);
			EngineHost.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return tagValue; } set { tagValue = value; } }
		/// <summary>
		/// Any int is kept as the layer, unlike Unity, which allows only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public bool CompareTag(string tag) { return tagValue == tag; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool wasActive = activeInHierarchy;
			if (wasActive) EngineHost.DisableTree(this);
			activeSelfValue = value;
			if (!wasActive && activeInHierarchy) EngineHost.EnableTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, true); }

		internal Component AddComponentInternal(Type componentType, bool wake)
		{
			if (componentType == typeof(RectTransform)) return RectTransform.Replace(this);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponentInternal(needed, wake);
			if (wake && activeInHierarchy && !EngineHost.loading) EngineHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, found);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in EngineHost.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.SceneObjects().Where(g => g.tagValue == tag && g.activeInHierarchy).ToArray();
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, options); }
	}
}
