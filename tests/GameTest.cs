using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: a fresh engine, fresh prefs file and the game's static fields as at start-up.
public abstract class GameTest : IDisposable
{
	static Dictionary<FieldInfo, object> statics;
	protected StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest()
	{
		IEnumerable<FieldInfo> fields = new[] { typeof(_Main).Assembly, typeof(tk2dButton).Assembly }
			.SelectMany(a => a.GetTypes()).Where(t => t.Namespace != "UnityEngine" && !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (statics == null)
			statics = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
		Program.Setup();
		Host.PrefsPath = prefs;
		Restart();
		Console.SetOut(log);
	}

	// A new run of the program: the game's statics as at start-up and a fresh engine on the same prefs file.
	protected static void Restart()
	{
		foreach (var s in statics)
			s.Key.SetValue(null, Copy(s.Value));
		Host.Reset();
	}

	static object Copy(object o)
	{
		return o is Array a ? a.Clone() : o;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	protected static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Step();
	}

	protected static T Find<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active " + path);
		return go.GetComponent<T>();
	}

	// The active GameObjects of that name.
	protected static IEnumerable<GameObject> Objects(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == name);
	}

	protected static bool Visible(string path)
	{
		return GameObject.Find(path).renderer.enabled;
	}

	protected static Player Blob()
	{
		return Find<Player>("_Flubber_");
	}

	protected static string Text(string path)
	{
		return Find<tk2dTextMesh>(path).Shown;
	}

	protected static void Tap(string path)
	{
		Host.Tap(GameObject.Find(path));
		Host.Step();
	}
}
