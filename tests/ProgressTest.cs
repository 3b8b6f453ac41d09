/*
 * Checks that collected stars and unlocks survive into another run, and that a value changed by
 * hand in the prefs file is read as its default. NextRun starts a new run on the same prefs file
 * and opens the level menu.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ProgressTest : LevelTest
{
	// A second run of the program on the same prefs file, at its level menu.
	static void NextRun()
	{
		Restart();
		Load("_MainMenu");
		Tap("butPlay");
	}

	static bool Locked(int level)
	{
		return Visible("butLevel" + level + "/lock");
	}

	[Fact]
	public void SavedProgressOutlivesTheRunAndAHandEditReadsAsTheDefault()
	{
		Player p = Play();
		Put("pfStar", p.transform.position);
		Host.Step();
		Exit();
		NextRun();
		Assert.Equal("1", Text("/_CamLevel/tmStars"));
		Assert.False(Locked(2));
		Assert.True(Locked(3));
		string forged = Convert.ToBase64String(Encoding.UTF8.GetBytes("50"));
		// Each matching line keeps its key, its tab and everything from the first colon on, and
		// only the encoded value between them is replaced. The game then reads the defaults: 0
		// stars and level 2 locked.
		File.WriteAllLines(prefs, File.ReadAllLines(prefs).Select(l => l.StartsWith("starCash\t") || l.StartsWith("levelHighestPlayed\t")
			? l.Substring(0, l.IndexOf('\t') + 1) + forged + l.Substring(l.IndexOf(':')) : l));
		NextRun();
		Assert.Equal("0", Text("/_CamLevel/tmStars"));
		Assert.True(Locked(2));
	}
}
