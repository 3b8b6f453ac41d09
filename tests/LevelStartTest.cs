/*
 * Drives the start of a level through taps, keys and mouse input from Host. It checks goal badges,
 * the power-up shop and its pending star cash, and what committing the power-ups does. It also
 * covers the star shop and the drag-to-jump control. Pending spending lives in IAP's cash fields
 * until Play commits it or Back or Escape drops it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Level start, power-ups, shop, jumping.
public class LevelStartTest : GameTest
{
	/// <summary>
	/// IAPs plus a power-up name gives that button's path, for example
	/// "/_CamPowerUp/IAPHolder/butiapGuide".
	/// </summary>
	const string PU = "/_CamPowerUp/", IAPs = PU + "IAPHolder/butiap";

	// A level with the saved star cash, its power-up holder shown (init hides it; the shop's Back shows it).
	static void PowerUps(long cash)
	{
		EncryptedPlayerPrefs.SetString("starCash", "" + cash);
		Load("L01");
		GameObject.Find("/_CamPowerUp").SetActiveRecursively(true);
	}

	static void Ticks(params bool[] on)
	{
		// The expected flags follow this fixed order, and Assert.Equal compares the two sequences
		// element by element.
		string[] names = { "Guide", "SuperGuide", "Magnet", "SuperMagnet", "Sticky", "Invincible", "Pan" };
		Assert.Equal(on, names.Select(n => Visible(IAPs + n + "/tick")));
	}

	/// <summary>
	/// Each call is one frame of mouse input in screen coordinates, so a drag takes several calls.
	/// </summary>
	static void Mouse(bool down, float x, float y)
	{
		Host.SetMouse(down, new Vector3(x, y, 0));
		Host.Step();
	}

	[Fact]
	public void LevelStartsOnPowerUpScreenWithGoalsBestsHintAnd3DStars()
	{
		Load("L01");
		Assert.Equal("Level 1", Text(PU + "badgeHolder/tmLevel"));
		// L01 has no bests saved yet, so each badge shows only its goal.
		Assert.Equal("Goal: 5:00", Text(PU + "badgeHolder/badgeTime/txtTimeBadge"));
		Assert.Equal("Goal: 2", Text(PU + "badgeHolder/badgeJumps/txtJumpsBadge"));
		Assert.Equal("Goal: 10", Text(PU + "badgeHolder/badgeStars/txtStarsBadge"));
		Assert.True(Visible(PU + "badgeHolder/badgeTime/badgeTime_grey") && Visible(PU + "badgeHolder/badgeStars/badgeStars_grey"));
		Assert.Null(GameObject.Find("HudMenu"));
		Assert.Null(GameObject.Find(PU + "IAPHolder"));
		Assert.False(Blob().bReady);

		// L02 goals: 20 stars, 4 jumps, 7 s.
		Restart();
		EncryptedPlayerPrefs.SetFloat("L02_time", 6.5f);
		EncryptedPlayerPrefs.SetInt("L02_jump", 5);
		EncryptedPlayerPrefs.SetInt("L02_star", 20);
		Load("L02");
		Assert.Equal("Level 2", Text(PU + "badgeHolder/tmLevel"));
		// The saved 6.5 s shows as "6:50". The grey badge is hidden for Time (6.5 beats 7) and
		// Stars (20 meets 20) but shown for Jumps (5 is above the goal of 4).
		Assert.Equal("Goal: 7:00\nBest: 6:50", Text(PU + "badgeHolder/badgeTime/txtTimeBadge"));
		Assert.Equal("Goal: 4\nBest: 5", Text(PU + "badgeHolder/badgeJumps/txtJumpsBadge"));
		Assert.Equal("Goal: 20\nBest: 20", Text(PU + "badgeHolder/badgeStars/txtStarsBadge"));
		Assert.Equal(new[] { false, true, false }, new[] { "Time", "Jumps", "Stars" }.Select(b => Visible(PU + "badgeHolder/badge" + b + "/badge" + b + "_grey")));
		Assert.Equal(" Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.", Text("/_World/txtTutorial1"));

		GameObject[] stars = Objects("pfStar").ToArray();
		Assert.Equal(5, stars.Length);
		// All five stars hang under _World and spin. None is left under s1.
		Assert.All(stars, s => Assert.True(s.transform.parent.name == "_World" && s.GetComponent<SimpleRotate>() != null));
		Assert.Equal(new Vector3(10.9f, 12.8f, 0), stars.OrderBy(s => s.transform.position.x).First().transform.position);
		Assert.Null(GameObject.Find("s1/pfStar"));
		Assert.Contains("starCount 5\n", log.ToString());
	}

	[Fact]
	public void PowerUpsSpendPendingCashExclusivelyAndBackDropsIt()
	{
		PowerUps(1000);
		Tap(IAPs + "Guide");
		Assert.Equal("900", Text(PU + "AnchorStar/tmStars"));
		Assert.Equal(IAP.IAPDesciption[IAP.iapGuide], Text(PU + "IAPHolder/tmIAP"));
		// Guide costs 100, taking 1000 to 900.
		Ticks(true, false, false, false, false, false, false);
		Tap(IAPs + "SuperGuide");
		// SuperGuide replaces Guide: 900 + 100 − 200 = 800, so it costs 200.
		Assert.Equal("800", Text(PU + "AnchorStar/tmStars"));
		Tap(IAPs + "Magnet");
		Tap(IAPs + "SuperMagnet");
		// SuperMagnet replaces Magnet: 800 + 250 − 500 = 300.
		Assert.Equal("300", Text(PU + "AnchorStar/tmStars"));
		Ticks(false, true, false, true, false, false, false);
		Tap(IAPs + "SuperMagnet");
		Tap(IAPs + "Magnet");
		// Untoggling SuperMagnet refunds 500 (800), and Magnet takes 250 (550).
		Assert.Equal("550", Text(PU + "AnchorStar/tmStars"));
		Ticks(false, true, true, false, false, false, false);
		Assert.Null(GameObject.Find("/_CamMoreStars/AnchorShop"));

		// Sticky costs 750: the more-stars prompt opens and the toggle is undone.
		Tap(IAPs + "Sticky");
		Assert.NotNull(GameObject.Find("/_CamMoreStars/AnchorShop"));
		Assert.Equal("550", Text(PU + "AnchorStar/tmStars"));
		Ticks(false, true, true, false, false, false, false);
		Tap("/_CamMoreStars/AnchorShop/butBackMoreStars");
		Assert.Null(GameObject.Find("/_CamMoreStars/AnchorShop"));
		// Saved cash is untouched because nothing was committed.
		Assert.Equal("1000", EncryptedPlayerPrefs.GetString("starCash", ""));

		Tap(PU + "butPowerUpBack");
		Host.Step();
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		// Back drops the pending spending, so the main menu shows the full 1000.
		Assert.Equal("1000", Text("/_CamLevel/tmStars"));

		// Escape on the power-up screen does the same.
		PowerUps(1000);
		Tap(IAPs + "Guide");
		Host.Key(KeyCode.Escape);
		Host.Wait(0.05f);
		Assert.Equal("1000", Text("/_CamLevel/tmStars"));
		Assert.Equal("1000", EncryptedPlayerPrefs.GetString("starCash", ""));
	}

	[Fact]
	public void PlayCommitsCostAndAppliesPowerUps()
	{
		PowerUps(4000);
		foreach (string p in new[] { "Guide", "Magnet", "Sticky", "Invincible", "Pan" })
			Tap(IAPs + p);
		Tap(PU + "butPowerUpPlay");
		// The spend is 4000 − 900 = 3100: Guide 100, Magnet 250, Sticky 750, and 2000 for
		// Invincible and Pan together.
		Assert.Equal("900", EncryptedPlayerPrefs.GetString("starCash", ""));
		Assert.Equal(900, IAP.starCash);
		// The pending amount is cleared once committed.
		Assert.Equal(0, IAP.tmpStarCash);
		Assert.Null(GameObject.Find(PU + "butPowerUpPlay"));
		Assert.Equal(_Global.IAP_GUIDE, Objects("pfArc(Clone)").Count());
		// A computer-controlled player takes the power-ups without a guide of its own.
		Player ai = Object.Instantiate(Blob());
		ai.bAI = true;
		ai.UpdatePowerUp();
		Assert.Equal(_Global.IAP_GUIDE, Objects("pfArc(Clone)").Count());
		// The magnet's trigger radius is set to IAP_MAGNET.
		Assert.Equal(_Global.IAP_MAGNET, Find<CharacterController>("_Flubber_/pfMagnet(Clone)").radius);
		Assert.True(_Global.bStick && _Global.bInvincible && _Global.bPan);
		// Until butPanResume is tapped the player is not ready and the pause button and stats are
		// absent.
		Assert.False(Blob().bReady);
		Assert.Null(GameObject.Find("butPause"));
		Assert.Null(GameObject.Find("holderStats"));
		Host.Wait(1);
		Tap("/_CamHud/HudMenu/hudHolder/butPanResume");
		Assert.True(Blob().bReady);
		// The clock starts when play does, not at the level's load.
		Host.Step();
		Assert.True(float.Parse(Text("/_CamHud/HudMenu/holderStats/tmTime"), System.Globalization.CultureInfo.InvariantCulture) < 0.1f);
		Assert.NotNull(GameObject.Find("butPause"));

		// The next level starts with every power-up off again.
		Load("L02");
		// The cash left after the previous level carries over.
		Assert.Equal("900", Text(PU + "AnchorStar/tmStars"));
		Tap(PU + "butPowerUpPlay");
		Assert.Equal(_Global.DEFAULT_MAX_ARC, Objects("pfArc(Clone)").Count());
		Assert.Equal(0, Find<CharacterController>("_Flubber_/pfMagnet(Clone)").radius);
		Assert.False(_Global.bStick || _Global.bInvincible || _Global.bPan);
	}

	[Fact]
	public void ShopPacksAddStarsAndBackReturnsToPowerUps()
	{
		PowerUps(0);
		// With no cash, Pan opens the more-stars prompt, and its shop button leads to the star
		// shop.
		Tap(IAPs + "Pan");
		Tap("/_CamMoreStars/AnchorShop/butShopMoreStars");
		Assert.Null(GameObject.Find("/_CamPowerUp/butPowerUpPlay"));
		Assert.Equal("10,000", Text("/_CamShop/starHolder/butStar2/tmStars"));
		Assert.Equal("£9.99", Text("/_CamShop/starHolder/butStar2/tmCost"));
		// The running totals mean the packs add 25000, 10000, 5000, 2500 and 700 in button order.
		int[] total = { 25000, 35000, 40000, 42500, 43200 };
		for (int i = 0; i < 5; i++)
		{
			Tap("/_CamShop/starHolder/butStar" + (i + 1));
			Assert.Equal("" + total[i], EncryptedPlayerPrefs.GetString("starCash", ""));
			Assert.Equal("" + total[i], Text("/_CamShop/AnchorStar/tmStars"));
		}
		Tap("/_CamShop/starHolder/butStarFree");
		// The free button adds nothing here.
		Assert.Equal("43200", EncryptedPlayerPrefs.GetString("starCash", ""));
		Tap("/_CamShop/backHolder/butShopBack");
		Assert.Null(GameObject.Find("/_CamShop/backHolder"));
		// Back from the shop brings the power-up buttons back and shows the new cash.
		Assert.NotNull(GameObject.Find(IAPs + "Pan"));
		Assert.NotNull(GameObject.Find("/_CamPowerUp/_CamSFX"));
		Assert.Equal("43200", Text(PU + "AnchorStar/tmStars"));
	}

	[Fact]
	public void DragShowsArcReleaseJumpsAlongItAndFallingDragSteers()
	{
		Load("L01");
		Tap(PU + "butPowerUpPlay");
		Host.Wait(0.5f);
		Player p = Blob();
		Assert.Equal(Player.PlayerState.STATE_BREATH_STAND, p.curState);
		// The player stands at (0, 3) after 0.5 s of play.
		Assert.Equal(new Vector2(0, 3), new Vector2(p.x, p.y));

		Mouse(true, 300, 200);
		Mouse(true, 360, 300);
		Mouse(true, 408, 370);
		// Three held frames from (300, 200) to (408, 370) charge a jump. All but one arc dot are
		// shown, each right of and above the player.
		Assert.Equal(Player.PlayerState.STATE_JUMP_CHARGE, p.curState);
		Vector3[] dots = Objects("pfArc(Clone)").Where(a => a.renderer.enabled).Select(a => a.transform.position).ToArray();
		Assert.Equal(_Global.DEFAULT_MAX_ARC - 1, dots.Length);
		Assert.All(dots, d => Assert.True(d.x > 0 && d.y > 3));
		Mouse(false, 408, 370);
		// Releasing the mouse jumps and hides the dots.
		Assert.DoesNotContain(Objects("pfArc(Clone)"), a => a.renderer.enabled);
		List<Vector2> path = new List<Vector2>();
		// Steps up to 120 frames until the player stands again, recording the path.
		for (int i = 0; i < 120 && p.curState != Player.PlayerState.STATE_BREATH_STAND; i++)
		{
			Host.Step();
			path.Add(new Vector2(p.x, p.y));
		}
		// Every shown dot must lie within 1 unit of some recorded position.
		Assert.All(dots, d => Assert.True(path.Min(q => (q - (Vector2)d).magnitude) < 1, "off the arc at " + d));
		Assert.Equal(Player.PlayerState.STATE_BREATH_STAND, p.curState);
		Assert.True(p.x > 50 && Mathf.Abs(p.y - 3) < 0.5f);
		Assert.Equal(1, p.nJumps);
		Assert.Equal("1", Text("/_CamHud/HudMenu/holderStats/tmJumps"));

		// Second jump, to the left; once it comes down a drag turns it into a glide steered right.
		Host.Drag(new Vector2(400, 200), new Vector2(292, 370));
		Assert.Equal(2, p.nJumps);
		// This waits up to 60 frames until the second jump has counted and the player is moving
		// down.
		for (int i = 0; i < 60 && (p.jumpCounter < 2 || p.dy >= 0); i++)
			Host.Step();
		Mouse(true, 500, 300);
		Mouse(true, 510, 300);
		Mouse(true, 520, 300);
		// A drag started while falling does not charge a jump, so the state stays falling.
		Assert.Equal(Player.PlayerState.STATE_FALLING, p.curState);
		Vector2 at = new Vector2(p.x, p.y);
		for (int i = 3; i <= 6; i++)
			Mouse(true, 500 + 10 * i, 300);
		// Moving the held mouse further right must carry the player more than 2 units right while
		// it keeps dropping.
		Assert.True(p.x > at.x + 2 && p.y < at.y, "no glide to the right: " + at + " -> " + p.x + "," + p.y);
	}
}
