// Stand-in for Unity's engine (UnityEngine): time, screen, application, input, logging and
// PlayerPrefs (kept in a file so progress survives a restart). Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Time {
		/// <summary>Scaled by timeScale; the engine runs 1/60 s frames.</summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		/// <summary>Advances 1/60 s per simulated frame, so runs repeat.</summary>
		public static float realtimeSinceStartup { get; internal set; }
	}

	/// <summary>A 1080x1920 phone at 420 dpi unless set.</summary>
	public static class Screen {
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 420f;
	}

	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate;
		public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
	}

	public enum KeyCode { None, RightArrow }

	/// <summary>Mouse button 0 is down for the one frame after Engine.Tap.</summary>
	public static class Input {
		internal static bool mouseDown;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	/// <summary>Saved values in a text file, one "key=value" a line; filePath is the setting (env PLAYERPREFS_FILE).</summary>
	public static class PlayerPrefs {
		static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		static Dictionary<string, string> values;

		public static string filePath {
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, string> Values() {
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					int cut = line.IndexOf('=');
					if (cut > 0) values[line.Substring(0, cut)] = line.Substring(cut + 1);
				}
			}
			return values;
		}

		static void Save() {
			var lines = new List<string>();
			foreach (var pair in Values()) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(path, lines);
		}

		public static string GetString(string key, string defaultValue = "") {
			return Values().TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			Values()[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return int.TryParse(GetString(key, null), out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue = 0f) {
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll() {
			Values().Clear();
			Save();
		}
	}
}
