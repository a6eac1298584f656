// Stands in for the Unity host's scenes and prefabs: the pieces the scene and prefab builders put together as the
// editor would (objects, UI elements, shapes, labels, colliders) and the values a scene file gives a script's
// fields that the script leaves unset. Buttons and other UI events are wired as the inspector does (persistent calls).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Make
{
	public static GameObject Object(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	// AddComponent, then what a scene file holds for the serialized fields the script leaves null: "" for a
	// string, an empty list or array for a list or array of serializable elements.
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		for (Type t = typeof(T); !Engine(t); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.GetValue(c) != null)
				{
					continue;
				}
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					f.SetValue(c, "");
				}
				else if (ft.IsArray && Serializable(ft.GetElementType()))
				{
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0]))
				{
					f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
		}
		return c;
	}

	static bool Serializable(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t) || Engine(t) || t.IsDefined(typeof(SerializableAttribute), false);
	}

	static bool Engine(Type t)
	{
		return (t.Namespace ?? "").StartsWith("UnityEngine");
	}

	// A UI object (RectTransform), shown or hidden as the scene has it.
	public static GameObject Panel(string name, Transform parent, bool active)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<RectTransform>();
		go.SetActive(active);
		return go;
	}

	public static Text Text(string name, Transform parent, string text)
	{
		Text t = Panel(name, parent, true).AddComponent<Text>();
		t.text = text;
		return t;
	}

	// A button with its label; a click calls target's public method (with argument, if one is given).
	public static Button Button(string name, Transform parent, string label, UnityEngine.Object target, string method, object argument = null)
	{
		Button b = Panel(name, parent, true).AddComponent<Button>();
		Text("Label", b.transform, label);
		if (target != null)
		{
			b.onClick.AddPersistentListener(target, method, argument);
		}
		return b;
	}

	public static InputField Field(string name, Transform parent)
	{
		return Panel(name, parent, true).AddComponent<InputField>();
	}

	public static Toggle Toggle(string name, Transform parent, string label, UnityEngine.Object target, string method)
	{
		Toggle t = Panel(name, parent, true).AddComponent<Toggle>();
		Text("Label", t.transform, label);
		if (target != null)
		{
			t.onValueChanged.AddPersistentListener(target, method);
		}
		return t;
	}

	public static Slider Slider(string name, Transform parent, float min, float max, float value, UnityEngine.Object target, string method)
	{
		Slider s = Panel(name, parent, true).AddComponent<Slider>();
		s.minValue = min;
		s.maxValue = max;
		s.value = value;
		if (target != null)
		{
			s.onValueChanged.AddPersistentListener(target, method);
		}
		return s;
	}

	public static Dropdown Dropdown(string name, Transform parent, params string[] options)
	{
		Dropdown d = Panel(name, parent, true).AddComponent<Dropdown>();
		d.AddOptions(new List<string>(options));
		return d;
	}

	public static Image Image(string name, Transform parent)
	{
		return Panel(name, parent, true).AddComponent<Image>();
	}

	// A visible 3D part: a mesh drawn with its own material.
	public static GameObject Shape(string name, Transform parent)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<MeshFilter>().mesh = new Mesh();
		go.AddComponent<MeshRenderer>().material = Material();
		return go;
	}

	// A 3D text label.
	public static TextMesh Label(string name, Transform parent, string text)
	{
		GameObject go = Object(name, parent);
		go.AddComponent<MeshRenderer>().material = Material();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	public static Material Material()
	{
		return new Material(Shader.Find("Standard"));
	}
}
