// Stand-in for the Unity engine (UnityEngine.dll): Time, Input, Screen, Application, scenes, Resources, PlayerPrefs, Debug and no-op drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Host.time; } }
		/// <summary>
		/// This stub gives a fixed 0.02 seconds scaled by timeScale, while Unity gives the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * Host.timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeSinceLevelLoad { get { return (float)Host.levelTime; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
	}

	public static class Input
	{
		static readonly Dictionary<string, int> down = new Dictionary<string, int>(), up = new Dictionary<string, int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touchList = new Touch[0];

		internal static void Clear() { down.Clear(); up.Clear(); axes.Clear(); touchList = new Touch[0]; }

		// Unity's key names: "a", "0", "space"...
		internal static string Name(KeyCode key)
		{
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((char)('0' + (key - KeyCode.Alpha0))).ToString();
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6) return "mouse " + (key - KeyCode.Mouse0);
			return key.ToString().ToLowerInvariant();
		}

		// A key pressed between frames is "down" during the next frame.
		internal static void Set(string name, bool held)
		{
			if (held == down.ContainsKey(name)) return;
			if (held) { down[name] = Host.frame + 1; up.Remove(name); }
			else { down.Remove(name); up[name] = Host.frame + 1; }
		}

		public static bool GetKeyDown(string name) { int f; return down.TryGetValue(name, out f) && f == Host.frame; }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetMouseButton(int button) { return down.ContainsKey("mouse " + button); }
		public static float GetAxis(string axisName) { float v; axes.TryGetValue(axisName, out v); return v; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 in this stub, while Unity reports the actual screen or
		/// window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application
	{
		/// <summary>
		/// Always false in this stub, even where Unity would report a mobile platform.
		/// </summary>
		public static bool isMobilePlatform { get { return false; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static void LoadLevel(int index) { Host.LoadScene(index); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void Quit() { Host.quit = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only 0 or 1, while Unity reports intermediate loading progress.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Resources
	{
		// A prefab the host made, else a file under Resources/ next to the program (a .png becomes a Texture2D).
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab)) return prefab;
			// A .png gives only the width and height from the PNG header, and Unity instead loads
			// assets from the Resources folders built into the player.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (Path.GetExtension(file).ToLowerInvariant() == ".png")
				{
					byte[] h = new byte[24];
					using (FileStream s = File.OpenRead(file)) s.ReadExactly(h, 0, 24);
					Func<int, int> be = i => h[i] << 24 | h[i + 1] << 16 | h[i + 2] << 8 | h[i + 3];
					return new Texture2D(be(16), be(20)) { name = Path.GetFileName(path) };
				}
			return null;
		}
	}

	// Kept in the data folder between starts, as Unity keeps them: read at first use, written when set.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						prefs[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		/// <summary>
		/// Only int and float values are ever stored in this stub, so this always returns
		/// defaultValue, while Unity returns a stored string.
		/// </summary>
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		static void Set(string key, object value)
		{
			Prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in prefs)
				lines.Add(p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			// The whole file is rewritten on every set, while Unity writes on PlayerPrefs.Save or
			// on quit.
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static float lodBias = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Shader
	{
		public static void SetGlobalFloat(string name, float value) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Host.sceneIndex >= 0 ? Host.scenes[Host.sceneIndex].Key : "" }; }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.LoadScene(Host.scenes.FindIndex(s => s.Key == sceneName)); }
	}
}
