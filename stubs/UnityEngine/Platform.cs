// Stand-in for the Unity engine: the application, screen, input, clock, saved preferences and device facts.
// The host (UnityEngine.StandIn.Host) sets the screen, feeds the input and reads what the game asked of the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum KeyCode { None = 0, Escape = 27, Home = 278, Menu = 319 }

	public static class Application {
		internal static string dataPath;
		internal static string pendingLevel;
		internal static readonly List<string> pendingScreenshots = new List<string>();

		public static RuntimePlatform platform { get; } = RuntimePlatform.Android;
		public static string version { get; internal set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The setting UNITY_PERSISTENT_DATA_PATH, else the folder "persistent" under the working folder.</summary>
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Environment.CurrentDirectory, "persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static void OpenURL(string url) {
			StandIn.Host.OpenedUrls.Add(url);
			StandIn.Host.Tell("url " + url);
		}

		public static void Quit() {
			PlayerPrefs.Save();
			StandIn.Host.QuitRequested = true;
			StandIn.Host.Tell("quit");
		}

		/// <summary>Loads a scene that the host registered, at the end of this frame.</summary>
		public static void LoadLevel(string name) { pendingLevel = name; }

		/// <summary>Writes a blank PNG of the screen's size under persistentDataPath at the end of this frame.</summary>
		public static void CaptureScreenshot(string filename) { pendingScreenshots.Add(filename); }
	}

	public static class Screen {
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public struct Touch {
		public Vector2 position { get; internal set; }
	}

	public static class Input {
		internal static Vector2[] touches = new Vector2[0];
		internal static Vector3 mouse;
		internal static readonly bool[] buttons = new bool[3];
		static readonly bool[] buttonsBefore = new bool[3];
		static readonly bool[] buttonsDown = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// <summary>Takes the edges between the state the host set and the last frame's.</summary>
		internal static void BeginFrame() {
			for (int i = 0; i < buttons.Length; i++) {
				buttonsDown[i] = buttons[i] && !buttonsBefore[i];
				buttonsBefore[i] = buttons[i];
			}
			keysUp.Clear();
			foreach (KeyCode k in keysBefore) if (!keys.Contains(k)) keysUp.Add(k);
			keysBefore = new HashSet<KeyCode>(keys);
		}

		internal static void Clear() {
			touches = new Vector2[0];
			mouse = Vector3.zero;
			Array.Clear(buttons);
			Array.Clear(buttonsBefore);
			Array.Clear(buttonsDown);
			keys.Clear();
			keysBefore.Clear();
			keysUp.Clear();
		}

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return new Touch { position = touches[index] }; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class Time {
		/// <summary>Game time in seconds at the start of this step; it grows by fixedDeltaTime each step.</summary>
		public static float time { get; internal set; }
		public static float fixedDeltaTime { get; } = 0.02f;
		internal static int frameCount;
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath, written by Save and on quit.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Values {
			get {
				if (values == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		internal static void Forget() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) {
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}

		public static string GetString(string key) {
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
		}

		public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class SystemInfo {
		/// <summary>A hash of this machine's id, as a device would give its own.</summary>
		public static string deviceUniqueIdentifier {
			get {
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
			}
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class Caching {
		/// <summary>Empties the download cache folder under persistentDataPath.</summary>
		public static bool CleanCache() {
			string dir = Path.Combine(Application.persistentDataPath, "UnityCache");
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			return true;
		}
	}

	public static class Handheld {
		public static void Vibrate() { StandIn.Host.Vibrations++; }
	}

	/// <summary>Writes to standard error, which the host keeps apart from what it prints.</summary>
	public static class Debug {
		public static void Log(object message) { if (StandIn.Host.LogToConsole) Console.Error.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
	}
}
