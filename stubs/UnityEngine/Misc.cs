// Stand-in for the Unity engine: saved settings, the log, gizmos, the keyboard and the sign-in service.
// Input's and Social's host-side members (PressKey, SetAxis, SetButton, Progress) are not Unity's API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public enum KeyCode { None, I }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

		// Host side: the key is down for the next frame.
		public static void PressKey(KeyCode key) { down.Add(key); }

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed) buttons.Add(buttonName);
			else buttons.Remove(buttonName);
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			buttons.Clear();
			axes.Clear();
		}
	}

	// Stand-in for the platform's sign-in and achievements service: progress is kept here, per id.
	public static class Social
	{
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Progress[achievementID] = progress;
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	// Named by the scripts' using directive; the stand-in's Social needs nothing from it.
	public interface ISocialPlatform { }
}
