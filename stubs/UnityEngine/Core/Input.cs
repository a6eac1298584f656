// Stands in for the Unity engine: Input, read from the state the host sets (EngineHost.KeyDown, MouseMove, ...).
// Down and up states last one frame; "Fire1" is mouse button 0; "Horizontal"/"Vertical" come from the arrow
// and WASD keys, "Mouse X"/"Mouse Y" from the mouse's move this frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unknown button and axis names read as unpressed and 0, unlike Unity, which throws for a name
	/// not set up; "Horizontal" and "Vertical" jump straight between -1, 0 and 1, without the
	/// smoothing Unity's GetAxis applies.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Vector3 mouse, lastMouse;
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector2 mouseScrollDelta { get; internal set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static bool GetButton(string name) { return name == "Fire1" && GetMouseButton(0); }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }

		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
				case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
				case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
			}
			return 0f;
		}

		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed && held.Remove(key)) up.Add(key);
		}
		internal static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		internal static void SetMouse(Vector3 position) { mouse = position; }
		internal static void SetTouches(Touch[] t) { touches = t ?? new Touch[0]; }

		internal static void EndFrame()
		{
			down.Clear(); up.Clear(); lastMouse = mouse; mouseScrollDelta = Vector2.zero;
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); mouse = lastMouse = Vector3.zero; mouseScrollDelta = Vector2.zero; touches = new Touch[0];
		}
	}
}
