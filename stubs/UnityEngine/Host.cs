// Stands in for the Unity player loop: the host that loads scenes, steps frames and feeds input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public static string[] BuildList = new string[0];
		public static Func<string, string> SceneProvider;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PrefsPath = "playerprefs.txt";
		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static bool Quit;
		public static GameObject TappedObject { get; private set; }
		internal static string pendingLevel;
		static GameObject tapNext;
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static bool mouseNext;
		static Vector3 mousePosNext;

		public static void Reset()
		{
			Engine.Clear();
			Physics.Clear();
			Resources.cache.Clear();
			Time.Reset();
			Input.keys.Clear();
			Input.mouse = Input.mouseWas = mouseNext = false;
			Input.mousePosition = mousePosNext = Vector3.zero;
			keysNext.Clear();
			TappedObject = tapNext = null;
			pendingLevel = null;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Quit = false;
			ScreenWidth = 960;
			ScreenHeight = 640;
			Application.systemLanguage = SystemLanguage.English;
			SystemInfo.deviceModel = SystemInfo.DefaultModel;
			SystemInfo.operatingSystem = SystemInfo.DefaultOS;
			PlayerPrefs.Read();
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject g in Engine.objects.Where(g => g.transform.parentTransform == null && !g.keep).ToArray()) Engine.Kill(g);
			string file = SceneProvider?.Invoke(name) ?? throw new Exception("no scene " + name);
			List<GameObject> roots = Engine.Parse(file, false);
			Application.loadedLevelName = name;
			Application.loadedLevel = Array.IndexOf(BuildList, name);
			Time.timeSinceLevelLoad = 0;
			foreach (GameObject g in roots) Engine.AwakeTree(g);
			Engine.Each(b => Engine.Send(b, "OnLevelWasLoaded", Application.loadedLevel, true));
		}

		public static void Step(float dt = 1f / 60f)
		{
			Time.Advance(dt);
			Input.keys = new HashSet<KeyCode>(keysNext);
			keysNext.Clear();
			Input.mouseWas = Input.mouse;
			Input.mouse = mouseNext;
			Input.mousePosition = mousePosNext;
			TappedObject = tapNext;
			tapNext = null;
			Engine.Each(b => { if (b.awoken && !b.started) { b.started = true; Engine.Send(b, "Start"); } });
			Engine.Each(b => { if (b.started) Engine.Send(b, "Update"); });
			// Triggers run after every Update here, whereas Unity runs the physics step and its
			// trigger messages before Update.
			Physics.Triggers();
			Engine.Each(b => { if (b.started) Engine.Send(b, "LateUpdate"); });
			Engine.Each(b => { if (b.started) Engine.Send(b, "OnGUI"); });
			Engine.EndOfFrame();
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				LoadScene(name);
			}
			TappedObject = null;
		}

		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0 && !Quit; i--) Step();
		}
		public static void Tap(GameObject go) { tapNext = go; }
		public static void Key(KeyCode k) { keysNext.Add(k); }
		public static void SetMouse(bool down, Vector3 position) { mouseNext = down; mousePosNext = position; }
		public static void Drag(Vector2 from, Vector2 to)
		{
			const int n = 6;
			for (int i = 0; i <= n; i++) { SetMouse(true, Vector3.Lerp(from, to, i / (float)n)); Step(); }
			SetMouse(false, to);
			Step();
		}
	}
}
