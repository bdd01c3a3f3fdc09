// Stand-in for the Unity 3.x engine's player loop: the public entry that the start and the tests
// use to run frames. Awake/OnEnable when objects come alive, Start before the first Update, then each
// frame FixedUpdate, Update, Invoke, coroutines, time keeping of components, LateUpdate, OnGUI,
// end-of-frame destroys and scene loads. Messages are found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// Everything the game logs (Debug.Log and exceptions thrown by scripts).
		public static event Action<string> Log;
		public static readonly List<string> Logged = new List<string>();
		/// Exceptions thrown by the game's scripts: the engine logs them and goes on, as Unity does.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly HashSet<string> loadableScenes = new HashSet<string>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		static Dictionary<string, Type> typesByName;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		/// Clears the world: every object, coroutine, invoke, scene, input and the clock.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			GameObject.all.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			loadableScenes.Clear();
			Logged.Clear();
			Exceptions.Clear();
			Time.ResetClock();
			Random.Reseed(0);
			Physics.Reset();
			Input.ResetAll();
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
		}

		/// Makes a GameObject tree a prefab, an asset outside the scene: active, but never updated,
		/// found or hit, and its components never woken; Instantiate gives live copies of it. Build
		/// it inactive, so that nothing wakes before it becomes a prefab.
		public static GameObject MakePrefab(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject go in tree)
			{
				GameObject.all.Remove(go);
				go.selfActive = true;
			}
			return root;
		}

		/// Says which objects a scene holds; built-in scenes can be loaded at once, the others once
		/// their streamed data has arrived (MarkSceneLoadable).
		public static void RegisterScene(string name, Action build, bool builtIn = false)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
			if (builtIn) loadableScenes.Add(name);
		}
		public static void MarkSceneLoadable(string name)
		{
			loadableScenes.Add(name);
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}
		internal static bool CanLoad(string name) { return loadableScenes.Contains(name); }
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
		internal static void RequestLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }

		/// Loads a scene now, as the host does for the first scene.
		public static void LoadScene(string name) { DoLoad(name, false); }

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}

		public static void RunFrame()
		{
			Time.Advance();
			List<MonoBehaviour> live = LiveBehaviours();
			// A behaviour that another Start enables starts in this frame too: repeat until none starts.
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour mb in live)
					if (IsRunning(mb) && !mb.started) { mb.started = again = true; CallMessage(mb, "Start", null, false); }
			}
			// FixedUpdate runs exactly once per frame here, whatever the frame's length, unlike
			// Unity, which calls it once for each fixed timestep that fits in the elapsed time,
			// possibly not at all.
			foreach (MonoBehaviour mb in live) if (IsRunning(mb)) CallMessage(mb, "FixedUpdate", null, false);
			foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) CallMessage(mb, "Update", null, false);
			RunInvokes();
			// A coroutine started earlier in this frame (in Start, Update or an Invoke) is already
			// in the list and is stepped again here, so its first yield return null resumes in the
			// same frame, whereas Unity resumes it in the next frame.
			RunCoroutines();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed) Guard(() => c.EngineTick(Time.deltaTime));
			foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) CallMessage(mb, "LateUpdate", null, false);
			// OnGUI is called once per frame here, whereas Unity calls it once per GUI event, so
			// at least twice a frame (layout and repaint).
			foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) CallMessage(mb, "OnGUI", null, false);
			EndOfFrame();
			Input.EndFrame();
		}

		static bool IsRunning(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.owner != null && mb.owner.activeInHierarchy; }

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		static void EndOfFrame()
		{
			for (int i = 0; i < pendingDestroys.Count; i++)
			{
				if (pendingDestroys[i].Value > Time.time) continue;
				Object o = pendingDestroys[i].Key;
				pendingDestroys.RemoveAt(i--);
				DestroyNow(o);
			}
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				DoLoad(load.Key, load.Value);
			}
		}

		static void DoLoad(string name, bool additive)
		{
			if (!additive)
				foreach (GameObject go in GameObject.all.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Action build;
			if (scenes.TryGetValue(name, out build) && build != null) Guard(build);
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			WriteLog("Scene loaded: " + name);
			foreach (MonoBehaviour mb in LiveBehaviours())
				CallMessage(mb, "OnLevelWasLoaded", new object[] { Application.loadedLevel }, false);
		}

		internal static void ScheduleDestroy(Object o, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				GameObject.all.Remove(go);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.owner?.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabledFlag && mb.owner.activeInHierarchy) CallMessage(mb, "OnDisable", null, false);
				CallMessage(mb, "OnDestroy", null, false);
			}
			c.destroyed = true;
		}

		// Awake (and OnEnable) for every component of an active object that has not woken yet.
		internal static void Activated(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject go in tree)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb) Wake(mb);
		}
		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform.children) Collect(c.gameObject, into);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			CallMessage(mb, "Awake", null, false);
			if (mb.enabledFlag && !mb.destroyed) CallMessage(mb, "OnEnable", null, false);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && c.owner.activeInHierarchy) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (go.activeInHierarchy)
				{
					if (!mb.awoken) Wake(mb);
					else if (mb.enabledFlag) CallMessage(mb, "OnEnable", null, false);
				}
				else if (mb.awoken)
				{
					if (mb.enabledFlag) CallMessage(mb, "OnDisable", null, false);
					StopCoroutines(mb, null);
				}
			}
		}

		// ---- messages -------------------------------------------------------------------------------

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n == 0 && found == null) found = m;
				}
			}
			methodCache[key] = found;
			return found;
		}

		/// Calls a message on one behaviour; returns what it returned (null when it has none).
		internal static object CallMessage(MonoBehaviour mb, string name, object[] args, bool required)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args == null ? 0 : args.Length);
			if (m == null)
			{
				if (required) throw new MissingMethodException(mb.GetType().Name, name);
				return null;
			}
			object[] pass = m.GetParameters().Length == 0 ? null : args;
			object result = null;
			Guard(() => result = m.Invoke(mb, pass));
			if (!required && result is IEnumerator e) StartCoroutine(mb, e, name);
			return result;
		}

		internal static bool SendToObject(GameObject go, string name, object value)
		{
			if (go.destroyed) return false;
			bool any = false;
			object[] args = value == null ? null : new[] { value };
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, args == null ? 0 : 1);
				if (m == null) continue;
				any = true;
				object[] pass = m.GetParameters().Length == 0 ? null : (args ?? new object[] { null });
				object result = null;
				Guard(() => result = m.Invoke(mb, pass));
				if (result is IEnumerator e) StartCoroutine(mb, e, name);
			}
			return any;
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Exceptions.Add(inner);
				WriteLog("Exception: " + inner);
			}
		}

		internal static void WriteLog(string message)
		{
			Logged.Add(message);
			Log?.Invoke(message);
		}

		internal static Type FindType(string name)
		{
			if (typesByName == null)
			{
				typesByName = new Dictionary<string, Type>();
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && typeof(Component).IsAssignableFrom(t) && !typesByName.ContainsKey(t.Name)) typesByName[t.Name] = t;
				}
			}
			Type found;
			if (!typesByName.TryGetValue(name, out found)) { typesByName = null; return null; }
			return found;
		}

		// ---- coroutines and Invoke -------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (methodName == null || c.methodName == methodName)) c.done = true;
		}
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && c.root == routine) c.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { c.done = true; continue; }
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool StillWaiting(Coroutine c)
		{
			object w = c.waitingOn;
			if (w == null) return false;
			if (w is WaitForSeconds) return Time.time < c.waitUntil;
			if (w is Coroutine other) return !other.done;
			PropertyInfo isDone = w.GetType().GetProperty("isDone");
			if (isDone != null) return !(bool)isDone.GetValue(w);
			return false;
		}

		static void Step(Coroutine c)
		{
			if (StillWaiting(c)) return;
			c.waitingOn = null;
			while (true)
			{
				IEnumerator top = c.stack.Peek();
				bool moved = false;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Exceptions.Add(e);
					WriteLog("Exception: " + e);
					c.done = true;
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (current is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
				if (current is Coroutine other && other.done) continue;
				if (current != null && !(current is WaitForEndOfFrame) && !(current is WaitForFixedUpdate)) c.waitingOn = current;
				return;
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => i.target == (object)target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (i.time > Time.time || !i.target.owner.activeInHierarchy) continue;
				invokes.Remove(i);
				CallMessage(i.target, i.method, null, false);
			}
		}
	}
}
