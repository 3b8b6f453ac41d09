// Stands in for the Unity engine's static services: Time, Input, Screen, Application, Debug, Resources, PlayerPrefs, layers and settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, smoothDeltaTime, timeSinceLevelLoad, realtimeSinceStartup, timeScale = 1;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = smoothDeltaTime = timeSinceLevelLoad = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			// realtimeSinceStartup counts simulated frame time, not wall-clock time as in Unity.
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mouse, mouseWas;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Host.Step keeps a key for one frame only, so GetKey is true just in the frame of a
		/// press; Unity's stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
		public static bool GetMouseButton(int b) { return b == 0 && mouse; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouse && !mouseWas; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && !mouse && mouseWas; }
	}

	public enum KeyCode
	{
		None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, Unknown
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		/// <summary>
		/// Always Android whatever the machine; Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void LoadLevel(int index) { Host.pendingLevel = Host.BuildList[index]; }
		public static void Quit()
		{
			Engine.Each(b => Engine.Send(b, "OnApplicationQuit"));
			Host.Quit = true;
		}
		public static void ExternalEval(string script) { Console.WriteLine("ExternalEval: " + script); }
		/// <summary>
		/// Both only print the request; Unity hands it on to the page or the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o)) return o;
			string full = Path.Combine(Host.ResourcesPath, path), dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").OrderBy(f => !f.EndsWith(".txt")).FirstOrDefault() : null;
			string ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
			// Images load as 0 by 0 textures and sounds as clips of length 0, which isPlaying
			// treats as finished at once; Unity reads their real size and length.
			if (ext == ".txt")
			{
				GameObject g = Engine.Parse(file, true).FirstOrDefault();
				if (g != null) g.name = name;
				o = g;
			}
			else if (ext == ".png" || ext == ".jpg") o = new Texture2D(0, 0) { name = name };
			else if (ext == ".wav" || ext == ".mp3" || ext == ".ogg") o = new AudioClip { name = name };
			return cache[path] = o;
		}
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }
		static string Unesc(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c); }
				else b.Append(s[i]);
			return b.ToString();
		}
		internal static void Read()
		{
			loaded = true;
			prefs.Clear();
			if (File.Exists(Host.PrefsPath))
				foreach (string line in File.ReadAllLines(Host.PrefsPath))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) prefs[Unesc(line.Substring(0, tab))] = Unesc(line.Substring(tab + 1));
				}
		}
		static bool loaded;
		static Dictionary<string, string> Entries { get { if (!loaded) { loaded = true; Read(); } return prefs; } }
		public static void Save() { loaded = true; File.WriteAllLines(Host.PrefsPath, prefs.Select(kv => Esc(kv.Key) + "\t" + Esc(kv.Value))); }
		/// <summary>
		/// Every set rewrites the whole file at once; Unity writes on Save or on quit.
		/// </summary>
		static void Put(string key, string value) { Entries[key] = value; Save(); }
		public static string GetString(string key, string def = "") { return Entries.TryGetValue(key, out string v) ? v : def; }
		public static void SetString(string key, string value) { Put(key, value); }
		/// <summary>
		/// All values share one string store, so GetString reads a number stored by SetInt and
		/// GetInt reads a string of digits. Unity keeps the types apart and returns the default.
		/// </summary>
		public static int GetInt(string key, int def = 0) { return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def; }
		public static void SetInt(string key, int value) { Put(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float def = 0) { return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : def; }
		public static void SetFloat(string key, float value) { Put(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static bool HasKey(string key) { return Entries.ContainsKey(key); }
		public static void DeleteAll() { Entries.Clear(); Save(); }
	}

	public struct LayerMask
	{
		public int value;
		static Dictionary<string, int> names;
		public static int NameToLayer(string name)
		{
			if (names == null)
			{
				names = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
				Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
				string file = Path.Combine(game != null ? Path.GetDirectoryName(game.Location) : AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Trim().Split(new[] { ' ', '\t' }, 2);
						if (p.Length == 2 && int.TryParse(p[0], out int n)) names[p[1].Trim()] = n;
					}
			}
			return names.TryGetValue(name, out int l) ? l : -1;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public static class SystemInfo
	{
		internal const string DefaultModel = "Stand-in Phone", DefaultOS = "Android OS 4.0";
		public static string deviceModel = DefaultModel, operatingSystem = DefaultOS;
	}
}
