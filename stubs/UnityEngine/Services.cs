// Plain stand-in for the engine's API: Time, Input, Screen, PlayerPrefs (in memory), Debug (into
// EngineHost.Log). The host (EngineHost) sets the clock, the input and the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static Touch[] s_touches = new Touch[0];
		internal static bool s_bHeld, s_bWasHeld;
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		public static int touchCount => s_touches.Length;
		public static Touch GetTouch(int index) => s_touches[index];
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		/// <summary>
		/// Only button 0 is ever reported; Unity also reports the right and middle buttons (1 and
		/// 2).
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_bHeld && !s_bWasHeld;
		public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 800;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) => s_values[key] = value;
		public static void SetString(string key, string value) => s_values[key] = value;
		public static bool HasKey(string key) => s_values.ContainsKey(key);
		public static void DeleteAll() => s_values.Clear();
		// The values live in memory only, so there is nothing to write.
		public static void Save() { }
	}

	public static class Debug
	{
		/// <summary>
		/// The context is ignored and the text only goes to EngineHost.Log, where Unity shows it in
		/// its console.
		/// </summary>
		public static void Log(object message, Object context = null) => EngineHost.Log.Add(message + "");
		public static void LogWarning(object message, Object context = null) => EngineHost.Log.Add("Warning: " + message);
		public static void LogError(object message, Object context = null) => EngineHost.Log.Add("Error: " + message);
		// Nothing is drawn and no debugger is attached: these do nothing.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0, bool depthTest = true) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0, bool depthTest = true) { }
		public static void DebugBreak() { }
	}
}
