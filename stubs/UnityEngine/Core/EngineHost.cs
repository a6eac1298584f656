// Stands in for the Unity engine: the host API of this stand-in (not a Unity type). The host (example/ or a
// test) registers scene builders, loads scenes, builds prefabs, runs frames with a fixed delta time, sets
// input and prints the scene dump, which is what the screen would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineHost
	{
		// settings the host chooses
		public static float DeltaTime = 0.02f;
		public static string PrefsFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "enginehost-prefs");
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static string Version = "1.0";
		public static string AbsoluteURL = "http://127.0.0.1:8080/";
		public static int ScreenWidth = 1920, ScreenHeight = 1080;
		public static bool PrintLogs = true;

		// what the program did that has no screen here
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> Log = new List<string>();
		/// <summary>
		/// Setting this only stops RunFrames and RunUntil. No OnApplicationQuit message is sent,
		/// unlike quitting in Unity.
		/// </summary>
		public static bool QuitRequested;
		public static int ActiveSceneIndex = -1;

		static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
		internal static readonly Dictionary<string, int> sceneIndices = new Dictionary<string, int>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		internal static bool loading, buildingPrefab, inFrame;
		static int pendingScene = -1;

		class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

		// ---- scenes and prefabs ----
		public static void RegisterScene(int buildIndex, string name, Action build) { sceneBuilders[buildIndex] = build; sceneIndices[name] = buildIndex; }

		public static void LoadScene(int buildIndex)
		{
			if (inFrame) { pendingScene = buildIndex; return; }
			if (!sceneBuilders.ContainsKey(buildIndex)) throw new ArgumentException("Scene " + buildIndex + " is not registered with the host");
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
			ActiveSceneIndex = buildIndex;
			loading = true;
			try { sceneBuilders[buildIndex](); }
			finally { loading = false; }
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) if (go.activeInHierarchy) EnableTree(go);
		}

		// Builds a prefab asset: objects made inside build are assets, not scene objects (no life cycle, not found).
		public static T Prefab<T>(Func<T> build)
		{
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { return build(); }
			finally { buildingPrefab = was; }
		}

		// Removes every object, coroutine, invocation and input state: a fresh program (scenes stay registered).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invocations.Clear(); destroyQueue.Clear();
			OpenedURLs.Clear(); Log.Clear(); QuitRequested = false; pendingScene = -1; ActiveSceneIndex = -1;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
		}

		// ---- frames ----
		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }

		public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > maxSeconds || QuitRequested) return false;
				RunFrame();
				if (coroutines.Any(c => c.waitingOn is AsyncOperation)) System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		public static void RunFrame()
		{
			inFrame = true;
			try
			{
				// Game time moves by the fixed DeltaTime every frame, however long the frame
				// really took. In Unity, Time.deltaTime is the measured length of the last frame.
				Time.Advance(DeltaTime);
				List<MonoBehaviour> starting;
				while ((starting = Behaviours().Where(b => !b.started && b.enabled).ToList()).Count > 0)
					foreach (MonoBehaviour b in starting)
					{
						if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
						b.started = true;
						if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
					}
				// Of the per-frame messages, only Start, Update and LateUpdate are sent here.
				// FixedUpdate and OnGUI are never called, while Unity calls FixedUpdate on fixed
				// physics steps and OnGUI for GUI events.
				foreach (MonoBehaviour b in Behaviours().ToList()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
				RunInvocations();
				ResumeCoroutines(false);
				foreach (MonoBehaviour b in Behaviours().ToList()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate");
				ResumeCoroutines(true);
				foreach (var p in destroyQueue.ToList())
					if (p.Value <= Time.time) { destroyQueue.Remove(p); DestroyNow(p.Key); }
			}
			finally
			{
				inFrame = false;
				Input.EndFrame();
			}
			if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in SceneObjects().ToList())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (c is MonoBehaviour mb && mb.awoken) yield return mb;
		}

		// ---- objects ----
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (!go.destroyed && !IsAsset(go)) yield return go;
			}
		}

		internal static bool IsAsset(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parentValue) if (t.gameObject.isAsset) return true;
			return false;
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (!(c is MonoBehaviour mb)) return;
			Call(mb, "Awake");
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
		}

		internal static void EnableTree(GameObject go)
		{
			if (loading || !go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToList())
			{
				if (!c.awoken) Wake(c);
				else if (c is MonoBehaviour mb && mb.enabled) Call(mb, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToList()) EnableTree(child.gameObject);
		}

		internal static void DisableTree(GameObject go)
		{
			if (loading || !go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled) Call(mb, "OnDisable");
					StopCoroutines(mb);
				}
			foreach (Transform child in go.transform.children.ToList()) DisableTree(child.gameObject);
		}

		internal static object Call(Behaviour target, string methodName)
		{
			if (!(target is MonoBehaviour)) return null;
			Type type = target.GetType();
			if (!methodCache.TryGetValue((type, methodName), out MethodInfo m))
			{
				m = Messages.Find(type, methodName, false);
				if (m != null && m.GetParameters().Length != 0) m = null;
				methodCache[(type, methodName)] = m;
			}
			if (m == null) return null;
			try { return Messages.Call(target, m, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) DisableTree(go);
				DestroyTree(go);
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses to
				// destroy a Transform and logs an error instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
					StopCoroutines(mb);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb && mb.awoken) { Call(mb, "OnDestroy"); StopCoroutines(mb); }
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		static void RunInvocations()
		{
			foreach (Invocation inv in invocations.ToList())
			{
				if (inv.target.destroyed) { invocations.Remove(inv); continue; }
				if (inv.due > Time.time + 1e-5f || !invocations.Contains(inv)) continue;
				if (inv.repeat > 0) inv.due += inv.repeat; else invocations.Remove(inv);
				if (!inv.target.gameObject.activeInHierarchy) continue;
				try { Messages.Invoke(inv.target, inv.method, null, false); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); co.done = true; return co; }
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (co.owner == owner) { co.done = true; coroutines.Remove(co); }
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (co.resumeFrame > Time.frameCount) return false;
			if (w is WaitForSeconds s) return Time.time + 1e-5f >= co.resumeTime;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
					continue;
				}
				object w = top.Current;
				if (w is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = w;
				co.resumeFrame = Time.frameCount + (inFrame ? 1 : 0);
				if (w is WaitForSeconds s) co.resumeTime = Time.time + s.seconds;
				return;
			}
		}

		// ---- the screen ----
		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) DumpTree(root, 0, sb);
			return sb.ToString();
		}

		static void DumpTree(GameObject go, int depth, StringBuilder sb)
		{
			if (!go.activeSelf) return;
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			foreach (Component c in go.components)
			{
				string n = c.GetType().Name;
				if (n != "Text" && n != "TextMesh" && n != "InputField") continue;
				if (c is Behaviour b && !b.enabled) continue;
				object text = c.GetType().GetProperty("text")?.GetValue(c);
				if (text != null && text.ToString() != "") sb.Append(" [" + n + ": " + text.ToString().Replace("\n", "\\n") + "]");
			}
			sb.AppendLine();
			foreach (Transform child in go.transform.children) DumpTree(child.gameObject, depth + 1, sb);
		}

		// ---- input the host gives ----
		public static void KeyDown(KeyCode key) { Input.SetKey(key, true); }
		public static void KeyUp(KeyCode key) { Input.SetKey(key, false); }
		public static void MouseMove(Vector3 position) { Input.SetMouse(position); }
		public static void MouseDown(int button) { Input.SetMouseButton(button, true); }
		public static void MouseUp(int button) { Input.SetMouseButton(button, false); }
		public static void Scroll(Vector2 delta) { Input.mouseScrollDelta = delta; }
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
	}
}
