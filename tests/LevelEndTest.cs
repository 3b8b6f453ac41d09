/*
 * Plays levels to the exit through LevelTest's Play, Jump and Exit helpers, then checks the end
 * screen's stat texts, the saved EncryptedPlayerPrefs values and the logged calls. The checks
 * cover a first clear, a worse replay, the last level and the credits run.
 */
using UnityEngine;
using Xunit;

public class LevelEndTest : LevelTest
{
	static string Stat(string stat)
	{
		// The stat's name is appended to the end screen's Stats holder path.
		return Text("/_CamLevelEnd/Stats/" + stat);
	}

	[Fact]
	public void TheExitShowsTheRunsScoresAndSavesIt()
	{
		Player p = Play();
		Put("pfStar", p.transform.position);
		Host.Step();
		Jump(100, 100);
		tk2dTextMesh hud = Find<tk2dTextMesh>("/_CamHud/HudMenu/holderStats/tmTime");
		Exit();
		// The HUD time is parsed with the invariant culture. The end screen shows the same digits
		// with ':' in place of '.'.
		float t = float.Parse(hud.Shown, System.Globalization.CultureInfo.InvariantCulture);
		Assert.Equal("New Best\n" + hud.Shown.Replace('.', ':'), Stat("txtTime"));
		Assert.Equal("New Best\n1", Stat("txtJumps"));
		Assert.Equal("New Best\n1", Stat("txtStars"));
		Assert.Equal("Goal: 2\nBest: 1", Text("/_CamLevelEnd/badgeHolder/badgeJumps/txtJumpsBadge"));
		int time = int.Parse(Stat("txtTimeScore"));
		// The time score is about (5 − t)·1000 + 1000, give or take 10. For example, t = 1.2 s
		// allows 4790 to 4810.
		Assert.InRange(time, (5 - t) * 1000 + 990, (5 - t) * 1000 + 1010);
		Assert.Equal("2000", Stat("txtJumpsScore"));
		Assert.Equal("1000", Stat("txtStarsScore"));
		// The total is the time score plus 2000 for jumps and 1000 for stars.
		string total = (time + 3000).ToString();
		Assert.Equal("New Best Score : " + total, Stat("txtTotalScore"));
		Assert.Equal("", Stat("txtOldScore"));
		Assert.False(Find<Renderer>("/_World/txtTutorial1").enabled);
		Assert.Equal("1", Text("/_CamLevelEnd/AnchorStar/tmStars"));
		Assert.Equal("1", EncryptedPlayerPrefs.GetString("starCash", ""));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("L01_jump", 0));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("L01_star", 0));
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("levelHighestPlayed", 0));
		Assert.Equal(total, EncryptedPlayerPrefs.GetFloat("1_score", 0).ToString("f0"));
		// The submissions to the leaderboard service carry the same total.
		Assert.Contains("Total Points from all Levels\", \"1jg\")", log.ToString());
		Assert.Contains("HeyzapLib.submitScore(\"" + total + "\", ", log.ToString());
		Assert.Contains("\"1j8\")", log.ToString());
		Tap("butLeNext");
		Host.Step();
		Assert.Equal("L02", Application.loadedLevelName);
		Assert.Equal("Level 2", Text("/_CamPowerUp/badgeHolder/tmLevel"));
	}

	[Fact]
	public void AWorseReplayMarksNoBestAndKeepsProgress()
	{
		Play();
		Exit();
		string best = Stat("txtTotalScore").Replace("New Best Score : ", "");
		Play();
		Host.Wait(1);
		Jump(100, 100);
		Exit();
		Assert.Equal("1", Stat("txtJumps"));
		Assert.Equal("0", Stat("txtStars"));
		Assert.DoesNotContain("New Best", Stat("txtTime"));
		Assert.Equal("Best Score : " + best, Stat("txtOldScore"));
		Assert.Equal("Score : " + best, Stat("txtTotalScore"));
		Assert.Equal(1, EncryptedPlayerPrefs.GetFloat("totalJumps", 0));
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("levelHighestPlayed", 0));
	}

	[Fact]
	public void AfterTheLastLevelNextReturnsToTheLevelMenu()
	{
		Play("L" + _Global.MaxLevels);
		Exit();
		// Next after the last level goes to the main menu, and its level picker appears one step
		// later.
		Tap("butLeNext");
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		Host.Step();
		Assert.NotNull(GameObject.Find("/_CamLevel"));
	}

	[Fact]
	public void TheCreditsPlayAtOnceAndTheirExitReturnsToTheMainMenu()
	{
		Load("_MainMenu");
		// The credits start a run at once, with no power-up screen or HUD stats. Exiting returns
		// to the main camera without saving levelHighestPlayed.
		Tap("butCredits");
		Host.Step();
		Assert.Null(GameObject.Find("/_CamPowerUp"));
		Assert.Null(GameObject.Find("holderStats"));
		Assert.Equal("Flubby World\nv 1.3.12\n(C) 2012-2013 FenroVia Studios", Text("txtVersion"));
		Host.Wait(0.5f);
		Assert.Equal(Player.PlayerState.STATE_BREATH_STAND, Blob().curState);
		Exit();
		Assert.NotNull(GameObject.Find("/_CamMain"));
		Assert.False(PlayerPrefs.HasKey("levelHighestPlayed"));
	}
}
