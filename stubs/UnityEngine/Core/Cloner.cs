// Stands in for the Unity engine: Instantiate's copy of an object tree. Scripts' public and [SerializeField]
// fields are copied (the engine's own types copy all their fields but [NonSerialized] ones); references to
// objects inside the copied tree are re-pointed to their copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null) return CopyPlain(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CreateTree(sourceRoot, map);
			root.name = sourceRoot.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			if (position.HasValue) { root.transform.localPositionValue = position.Value; root.transform.localRotationValue = rotation.Value; }
			if (parent != null) root.transform.SetParent(parent, worldPositionStays);
			if (root.activeInHierarchy) EngineHost.EnableTree(root);
			return (Object)map[original];
		}

		static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name);
			if (source.transform is RectTransform) RectTransform.Replace(copy);
			copy.tag = source.tag; copy.layer = source.layer; copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform st = source.transform, ct = copy.transform;
			ct.localPositionValue = st.localPositionValue; ct.localRotationValue = st.localRotationValue; ct.localScaleValue = st.localScaleValue;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.owner = copy;
				copy.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CreateTree(child.gameObject, map);
				cc.transform.parentValue = ct;
				ct.children.Add(cc.transform);
			}
			return copy;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t == typeof(MonoBehaviour) || t == typeof(Transform) ? new FieldInfo[0] : t.GetFields(Fields))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsEngineType(t) && f.IsInitOnly) continue;
					object v = Map(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object c) ? c : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string || value is Type) return value;
			// Each object that several fields share is copied once, and every reference to it is
			// pointed at that one copy. Unity's serializer stores plain [Serializable] objects
			// inline, by value, so in Unity each reference gets its own copy.
			if (map.TryGetValue(value, out object seen)) return seen;
			// An array whose elements are themselves arrays or Lists is copied here in full,
			// nested levels included; Unity's serializer does not serialize such nested
			// collections.
			if (value is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[value] = na;
				for (int i = 0; i < a.Length; i++) { object v = Map(a.GetValue(i), map); na.SetValue(v == Skip ? null : v, i); }
				return na;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[value] = nl;
				foreach (object item in list) { object v = Map(item, map); nl.Add(v == Skip ? null : v); }
				return nl;
			}
			if ((t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")) || IsEngineType(t))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				CopyAllFields(value, copy, typeof(object), map);
				return copy;
			}
			return Skip;
		}

		static Object CopyPlain(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyAllFields(original, copy, typeof(Object), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Copies every field but [NonSerialized] ones of the types from from's own down to (not including) stop.
		static void CopyAllFields(object from, object to, Type stop, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != stop; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					object v = f.IsNotSerialized ? Skip : Map(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
		}
	}
}
