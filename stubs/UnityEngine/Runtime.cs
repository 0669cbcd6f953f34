/*
 * Stand-in for the engine's runtime services (UnityEngine): Time, Application, QualitySettings,
 * Screen, Input, Debug, Resources with TextAsset, PlayerPrefs and LayerMask. Resources reads the
 * tables under src/Resources (copied beside the build), LayerMask the project's
 * ProjectSettings/TagManager.asset, and PlayerPrefs keeps its keys in PlayerPrefs.txt there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, unscaled;
		internal static bool inFixed;
		static float delta, unscaledDelta;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float fixedTime { get { return (float)fixedNow; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			delta = dt * timeScale;
			now += delta;
			unscaled += dt;
		}

		internal static void Reset()
		{
			now = fixedNow = unscaled = 0;
			delta = unscaledDelta = 0;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public enum KeyCode { Escape }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform { get; internal set; }
		public static string loadedLevelName { get; internal set; } = string.Empty;
		// Set by Quit: the host ends the program.
		public static bool quitRequested { get; private set; }

		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }

		/// <summary>
		/// Quit only sets quitRequested in this stub, whereas Unity shuts the player down itself.
		/// </summary>
		public static void Quit() { quitRequested = true; }

		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			loadedLevelName = string.Empty;
			quitRequested = false;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			// The new size shows at once, and the fullscreen and refresh-rate arguments are
			// ignored; Unity applies a resolution change only after the current frame.
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Input
	{
		internal static bool mouseDown, escapeDown;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 can ever read as pressed in this stub, unlike Unity, which reports each
		/// mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			mouseDown = escapeDown = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// Prefabs that the host registered, else a text file under Resources by its name.
		public static Object Load(string path, Type systemTypeInstance)
		{
			// The type argument is ignored, and any file with that name and any extension is read
			// as text; Unity returns only an asset of the requested type.
			if (EngineHost.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string dir = Path.GetDirectoryName(Path.Combine(folder, path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get {
				if (values != null) return values;
				values = new Dictionary<string, int>();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						string[] kv = line.Split('=');
						values[kv[0]] = int.Parse(kv[1]);
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void DeleteAll() { Values.Clear(); }

		public static void Save() { File.WriteAllLines(file, Values.Select(kv => kv.Key + "=" + kv.Value)); }

		// Forgets what is in memory, so the next read comes from the file as on a new start.
		internal static void Unload() { values = null; }
	}

	public static class LayerMask
	{
		static List<string> layers;

		public static int NameToLayer(string layerName)
		{
			if (layers == null) {
				string asset = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
				List<string> lines = File.ReadAllLines(asset).ToList();
				layers = lines.Skip(lines.FindIndex(l => l.Trim() == "layers:") + 1)
					.TakeWhile(l => l.TrimStart().StartsWith("-"))
					.Select(l => l.Trim().TrimStart('-').Trim()).ToList();
			}
			return layerName.Length == 0 ? -1 : layers.IndexOf(layerName);
		}
	}
}
