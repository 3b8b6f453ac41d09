// The start: does the engine host's part (build list, scene provider, first scene) and plays commands from stdin.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	// The build list and the scene provider, as the engine's player is set up (the tests set up the same way).
	public static void Setup()
	{
		// Index 0 is the menu, 1 to 50 hold "L01" to "L50", and 51 holds "L888". Host.LoadScene
		// reports a name's index here as Application.loadedLevel, so "L07" is 7.
		string[] build = new string[52];
		build[0] = "_MainMenu";
		for (int i = 1; i <= 50; i++)
			build[i] = "L" + i.ToString("00");
		build[51] = "L888";
		Host.BuildList = build;
		string dir = Path.Combine(AppContext.BaseDirectory, "Scenes");
		// Only _MainMenu and L888 have files of their own. Every other name, whether in the list
		// or not, reads Scenes/Level.txt.
		Host.SceneProvider = name => Path.Combine(dir, (name == "_MainMenu" || name == "L888" ? name : "Level") + ".txt");
	}

	static void Main()
	{
		Setup();
		Host.LoadScene("_MainMenu");

		string line;
		// Stops when a script calls Application.Quit, which sets Host.Quit, or when stdin ends.
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#"))
				continue;
			// Only FormatException is caught, which covers unknown or malformed commands and
			// unreadable numbers; any other exception ends the program.
			try
			{
				Run(a);
			}
			catch (FormatException)
			{
				Console.WriteLine("? cannot read: " + line);
			}
		}
	}

	static float Float(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Run(string[] a)
	{
		KeyCode k;
		// tap and key queue their input and step one frame; drag and wait step their own frames
		// (wait 0.5 runs 30).
		if (a[0] == "tap" && a.Length == 2)
		{
			GameObject go = GameObject.Find(a[1]);
			if (go == null)
			{
				Console.WriteLine("? tap: no active object " + a[1]);
				return;
			}
			Host.Tap(go);
			Host.Step();
		}
		else if (a[0] == "drag" && a.Length == 5)
			Host.Drag(new Vector2(Float(a[1]), Float(a[2])), new Vector2(Float(a[3]), Float(a[4])));
		else if (a[0] == "key" && a.Length == 2 && Enum.TryParse(a[1], out k))
		{
			Host.Key(k);
			Host.Step();
		}
		else if (a[0] == "wait" && a.Length == 2)
			Host.Wait(Float(a[1]));
		else if (a[0] == "show" && a.Length == 1)
			Show();
		else
			throw new FormatException();
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (tk2dTextMesh tm in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			if (!tm.renderer.enabled)
				continue;
			string path = tm.name;
			// Prefixes parent names up to the root, so Score under HUD under UI prints as
			// UI/HUD/Score.
			for (Transform t = tm.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			Console.WriteLine("  " + path + ": " + tm.Shown.Replace("\n", "\\n"));
		}
	}
}
