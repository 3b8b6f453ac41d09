using System;
using UnityEngine;

// Shared by the level tests: enter a level as a player does, move its objects, jump, reach the exit.
public abstract class LevelTest : GameTest
{
	// Main menu, then the level; `before` runs on the power-up screen; Play; the player lands at (0,3).
	protected static Player Play(string level = "L01", Action before = null)
	{
		Load("_MainMenu");
		Load(level);
		if (before != null)
			before();
		Tap("butPowerUpPlay");
		Host.Wait(0.5f);
		return Blob();
	}

	protected static GameObject Put(string name, Vector3 at)
	{
		GameObject g = GameObject.Find(name);
		g.transform.position = at;
		return g;
	}

	// A drag from the screen's middle by (dx, dy) px: up and right aims a jump to the right.
	protected static void Jump(float dx, float dy)
	{
		Host.Drag(new Vector2(400, 300), new Vector2(400 + dx, 300 + dy));
	}

	protected static void Pauses(int n, string then)
	{
		for (int i = 0; i < n; i++)
		{
			Tap("butPause");
			Tap(i < n - 1 ? "butResume" : then);
		}
		Host.Step();
	}

	// The exit moved onto the player: fade-out, then the level-end screen until its buttons show (or the next scene).
	protected static void Exit()
	{
		Put("pfExit", Blob().transform.position);
		for (int i = 0; i < 1200 && GameObject.Find("butLeNext") == null && GameObject.Find("_Flubber_") != null; i++)
			Host.Step();
		Host.Step();
	}
}
