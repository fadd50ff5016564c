// Stands in for the Unity engine's application services: Application (platform, levels, URLs, quit),
// RuntimePlatform, Resources, Screen, Time, Debug, PlayerPrefs (kept in a file) and the small enums and
// attributes the game names. Levels, resources, platform and screen come from EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}

	public static class Application {
		public static RuntimePlatform platform {
			get { return EngineHost.platform; }
		}

		public static bool isEditor {
			get { return false; }
		}

		public static bool isWebPlayer {
			get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; }
		}

		// The last level loaded alone (not additively).
		public static string loadedLevelName { get; internal set; } = "";

		public static void OpenURL(string url) {
			EngineHost.openedUrls.Add(url);
		}

		public static void Quit() {
			EngineHost.quitRequested = true;
		}

		public static void LoadLevel(string name) {
			AsyncOperation load = Load(name, true);
			if (load != null) load.isDone.ToString();
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			return Load(levelName, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
			return Load(levelName, false);
		}

		// The operation runs the level's builder from EngineHost.levels (see AsyncOperation); loading alone
		// first destroys every root object not kept by DontDestroyOnLoad. An unknown level is an error and gives null.
		private static AsyncOperation Load(string name, bool alone) {
			Action build;
			if (!EngineHost.levels.TryGetValue(name, out build)) {
				Debug.LogError("Level not found: " + name);
				return null;
			}
			return new AsyncOperation { _load = () => {
				if (alone) {
					foreach (GameObject go in EngineHost._objects.ToArray()) {
						if (go.transform._parent is null && !go._keep && !go._prefab) EngineHost.Kill(go);
					}
					loadedLevelName = name;
					EngineHost._levelTime = EngineHost._time;
				}
				build();
			} };
		}
	}

	public static class Resources {
		public static Object Load(string path) {
			Object found;
			EngineHost.resources.TryGetValue(path, out found);
			return found;
		}

		// A component type finds that component on a game object resource.
		public static Object Load(string path, Type systemTypeInstance) {
			Object found = Load(path);
			if (found is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}
	}

	public static class Screen {
		public static int width {
			get { return EngineHost.screenWidth; }
		}

		public static int height {
			get { return EngineHost.screenHeight; }
		}

		public static int sleepTimeout { get; set; }
	}

	// Simulated time: each EngineHost.Step advances it by EngineHost.frameStep.
	public static class Time {
		public static float time {
			get { return (float)EngineHost._time; }
		}

		// The frame's step, or the fixed step during FixedUpdate.
		public static float deltaTime {
			get { return EngineHost._deltaTime; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount {
			get { return EngineHost._frame; }
		}

		public static float realtimeSinceStartup {
			get { return (float)EngineHost._time; }
		}

		public static float timeSinceLevelLoad {
			get { return (float)(EngineHost._time - EngineHost._levelTime); }
		}
	}

	// Messages go to the console (errors and exceptions to its error stream); drawing is ignored.
	public static class Debug {
		// False, as in a release build; tests may set it.
		public static bool isDebugBuild { get; internal set; }

		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) {
			Console.Error.WriteLine(exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
		}
	}

	// Kept in the file named by the environment variable PLAYER_PREFS_FILE (default "PlayerPrefs.txt" in
	// the working folder), read when first used and written on every change and on Save.
	public static class PlayerPrefs {
		internal static Dictionary<string, string> _values;

		private static string FilePath {
			get { return Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE") ?? "PlayerPrefs.txt"; }
		}

		// Each value is stored with a letter for its type: s string, f float.
		private static Dictionary<string, string> Values {
			get {
				if (_values == null) {
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		private static string Get(string key, char type) {
			string value;
			return Values.TryGetValue(key, out value) && value[0] == type ? value.Substring(1) : null;
		}

		private static void Set(string key, char type, string value) {
			Values[key] = type + value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "") {
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, 's', value);
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			string value = Get(key, 'f');
			return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) {
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void Save() {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public class PlayerPrefsException : Exception {
		public PlayerPrefsException(string error) : base(error) {
		}
	}

	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type[] _types;

		public RequireComponent(params Type[] requiredComponents) {
			_types = requiredComponents;
		}
	}

	public sealed class ExecuteInEditMode : Attribute {
	}

	public sealed class HideInInspector : Attribute {
	}
}
