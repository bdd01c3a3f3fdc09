// Stand-in for the Unity 3.x engine's Time (a fixed step), Input (set by the start and the tests),
// Debug (to EngineHost's log) and Application (scene loads, and page calls to the web page stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// The fixed step of one frame, in unscaled seconds.
		public static float frameStep = 0.02f;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>
		/// Time here advances one fixed step per frame, and this value grows by frameStep too,
		/// whereas Unity measures real elapsed time for it.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			deltaTime = frameStep * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameStep;
			frameCount++;
		}
		internal static void ResetClock()
		{
			deltaTime = 0f;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		static readonly HashSet<string> heldButtons = new HashSet<string>(), pressedButtons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		/// A key goes down (counts as pressed during the next frame) or up.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down) held.Remove(key);
		}
		public static void SetButton(string button, bool down)
		{
			if (down && heldButtons.Add(button)) pressedButtons.Add(button);
			if (!down) heldButtons.Remove(button);
		}
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
		public static bool GetButtonDown(string button) { return pressedButtons.Contains(button); }
		/// <summary>
		/// An axis that was never set reads as 0 here, whereas Unity throws an ArgumentException
		/// for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return pressed.Count > 0 || pressedButtons.Count > 0; } }

		static KeyCode ParseKey(string name)
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), name.Length == 1 ? name.ToUpperInvariant() : name.Replace(" ", ""), true);
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			pressedButtons.Clear();
		}
		internal static void ResetAll()
		{
			held.Clear(); heldButtons.Clear(); axes.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.WriteLog(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.WriteLog("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.WriteLog("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// The DrawLine and DrawRay overloads draw nothing here, whereas Unity shows the lines in
		/// the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// This is a web-player game: the page, the streamed scenes and the web hosts are its world.
		public static bool isWebPlayer = true;
		/// Where the game's data files (paths.txt) lie; the start points it at its own folder.
		public static string dataPath = Environment.CurrentDirectory;

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false); }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(EngineHost.SceneName(index), false); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true); }
		public static void LoadLevelAdditive(int index) { EngineHost.RequestLoad(EngineHost.SceneName(index), true); }
		public static bool CanStreamedLevelBeLoaded(string name) { return EngineHost.CanLoad(name); }
		public static bool CanStreamedLevelBeLoaded(int index) { return EngineHost.CanLoad(EngineHost.SceneName(index)); }

		public static void ExternalCall(string functionName, params object[] args) { Stubs.WebPage.ExternalCall(functionName, args); }
		public static void ExternalEval(string script) { Stubs.WebPage.ExternalEval(script); }
		public static void OpenURL(string url) { Stubs.WebPage.ExternalCall("OpenURL", new object[] { url }); }
		public static void Quit() { EngineHost.WriteLog("Application.Quit"); }
	}
}
