/*
 * Drops level objects next to a player started with LevelTest's Play and checks what happens to
 * the player's state, position, counters and death. It uses Put to place objects and Host stepping
 * to advance time. Air lifts the player first because several objects act only on an airborne
 * player.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelObjectsTest : LevelTest
{
	/// <summary>
	/// This is where the player stands at the start of L01.
	/// </summary>
	static readonly Vector3 Ground = new Vector3(0, 3, 0);

	/// <summary>
	/// The method steps seconds × 60 frames and records a state only when it differs from the last
	/// one recorded. The result lists the run of distinct states, so 2 s gives 120 steps and a
	/// short list.
	/// </summary>
	static List<Player.PlayerState> States(Player p, float seconds)
	{
		List<Player.PlayerState> s = new List<Player.PlayerState>();
		for (int i = 0; i < seconds * 60; i++)
		{
			Host.Step();
			if (s.Count == 0 || s[s.Count - 1] != p.curState)
				s.Add(p.curState);
		}
		return s;
	}

	// Objects meet the player in the air, as in a level (on the ground the player keeps to the ground).
	static Vector3 Air(Player p)
	{
		Jump(0, 120);
		Host.Wait(0.2f);
		return p.transform.position;
	}

	[Fact]
	public void StarsAreCollectedAndAQuickStreakEarnsTheBonus()
	{
		Player p = Play();
		GameObject star = GameObject.Find("pfStar");
		for (int i = 0; i < 6; i++)
		{
			// The one star is reused: it is switched back on and moved onto the player each time,
			// and it must be gone after one step.
			star.SetActiveRecursively(true);
			star.transform.position = p.transform.position;
			Host.Step();
			Assert.False(star.activeSelf);
			Host.Step();
			if (i == 0)
				Host.Wait(1.5f);
			if (i == 4)
				Assert.Equal(0, p.BonusPoints);
		}
		Assert.Equal(6, p.nStars);
		Assert.Equal(_Global.StarCollectBonus1, p.BonusPoints);
		Assert.Equal("6", Text("/_CamHud/HudMenu/holderStats/tmStars"));
	}

	[Fact]
	public void TheMagnetPullsAStarIntoReach()
	{
		EncryptedPlayerPrefs.SetString("starCash", "1000");
		// The magnet is bought on the power-up screen before play starts, using the stored star
		// cash.
		Player p = Play("L01", () =>
		{
			GameObject.Find("/_CamPowerUp").SetActiveRecursively(true);
			Tap("/_CamPowerUp/IAPHolder/butiapMagnet");
		});
		GameObject star = Put("pfStar", p.transform.position + new Vector3(8, 0, 0));
		Host.Step();
		Host.Step();
		// Within two steps the star, placed 8 units to the right, has moved closer. It is
		// collected only after about another 0.2 s.
		Assert.True(star.transform.position.x < p.x + 8);
		Assert.Equal(0, p.nStars);
		Host.Wait(0.2f);
		Assert.Equal(1, p.nStars);
	}

	[Fact]
	public void AShroomLaunchesThePlayerUp()
	{
		Player p = Play();
		GameObject shroom = Put("shroom,U_30_90", Ground);
		// The player is launched above y 15 within 0.25 s, and the shroom's collider is off
		// afterwards.
		Host.Wait(0.25f);
		Assert.Equal(Player.PlayerState.STATE_JUMPING, p.curState);
		Assert.True(p.y > 15);
		Assert.False(shroom.collider.enabled);
	}

	[Fact]
	public void ACannonHoldsThePlayerUntilADragFiresIt()
	{
		Player p = Play();
		Vector3 at = Air(p);
		GameObject cannon = Put("pfCannon", at);
		Host.Wait(0.5f);
		// The cannon holds the player exactly where it was met and hides it.
		Assert.Equal(Player.PlayerState.STATE_CANNON, p.curState);
		Assert.Equal(at, p.transform.position);
		Assert.False(p.renderer.enabled);
		Jump(100, 100);
		// The drag that fires the cannon counts as the second jump, since Air used the first. It
		// shows the player again and turns the cannon.
		Assert.Equal(2, p.nJumps);
		Assert.True(p.renderer.enabled);
		Assert.NotEqual(0, cannon.transform.eulerAngles.z);
		Host.Wait(0.2f);
		Assert.True(p.x > 10);
	}

	[Fact]
	public void AWormholeSendsThePlayerToItsPartnerAndNotStraightBack()
	{
		Player p = Play();
		GameObject there = GameObject.Find("pfWormHole_1_2");
		Vector3 at = there.transform.position;
		// Its touch comes after the arrival, as Unity's physics step comes after the tween's last move.
		there.collider.enabled = false;
		// The near hole is placed where Air leaves the player.
		Vector3 back = Put("pfWormHole_1_1", Air(p)).transform.position;
		Host.Step();
		Host.Step();
		Assert.Equal(Player.PlayerState.STATE_TELEPORTING, p.curState);
		Host.Wait(1);
		Assert.Equal(at.x, p.x, 1);
		there.collider.enabled = true;
		Host.Wait(1);
		// Turning the partner's collider back on while the player stands on it sends the player
		// nowhere.
		Assert.Equal(at.x, p.x, 1);
		Assert.Equal(Player.PlayerState.STATE_BREATH_STAND, p.curState);
		// Out of the hole and back in: now it sends the player back.
		Air(p);
		Host.Wait(2);
		Assert.Equal(back.x, p.x, 1);
	}

	[Fact]
	public void AWallHoldsAStickyPlayerAndStopsAPlainOne()
	{
		foreach (bool sticky in new[] { false, true })
		{
			// Each pass starts a fresh L01 with the sticky flag set before play, then jumps right
			// toward a wall at (12, 25).
			Player p = Play("L01", () => _Global.bStick = sticky);
			Put("wall", new Vector3(12, 25, 0));
			Jump(100, 100);
			Host.Wait(1.5f);
			Assert.True(p.x < 10 - 1);
			Assert.Equal(sticky ? Player.PlayerState.STATE_BREATH_WALL : Player.PlayerState.STATE_BREATH_STAND, p.curState);
			// Only the sticky player stays up on the wall, above y 4.
			Assert.Equal(sticky, p.y > 4);
		}
	}

	[Fact]
	public void ACeilingSplatEndsInAFall()
	{
		Player p = Play();
		Put("ceiling", new Vector3(0, 14, 0));
		Jump(0, 120);
		// The ceiling at y 14 stops a straight-up jump.
		List<Player.PlayerState> s = States(p, 2);
		int top = s.IndexOf(Player.PlayerState.STATE_SPLAT_TOP);
		// The splat must come after some earlier state, be followed at once by falling, and end
		// standing at y 3 to two decimals.
		Assert.True(top > 0);
		Assert.Equal(Player.PlayerState.STATE_FALLING, s[top + 1]);
		Assert.Equal(Player.PlayerState.STATE_BREATH_STAND, s[s.Count - 1]);
		Assert.Equal(3, p.y, 2);
	}

	[Fact]
	public void HazardsSpareTheInvinciblePlayerButTheDeadZoneNot()
	{
		Player p = Play("L01", () => _Global.bInvincible = true);
		Put("pfSpikes", Ground);
		Put("pfBuzzSaw", Ground);
		Host.Wait(0.2f);
		Assert.False(p.bDead);
		// The dead zone kills even an invincible player and records its name as the reason.
		Put("DeadZone", Ground);
		Host.Wait(0.1f);
		Assert.True(p.bDead);
		Assert.Equal("DeadZone", p.strDeadReason);
	}

	[Fact]
	public void AHazardKillsAndTheLevelFadesOutAndReloads()
	{
		Player p = Play();
		Put("pfBuzzSaw", Ground);
		Host.Wait(0.1f);
		Assert.True(p.bDead);
		// The HUD goes at once. After 2 s the power-up screen is still absent, and by 3.5 s the
		// death has been logged and the level is back on its power-up screen.
		Assert.Null(GameObject.Find("_CamHud"));
		Host.Wait(2);
		Assert.Null(GameObject.Find("_CamPowerUp"));
		Host.Wait(1.5f);
		Assert.Contains("\"L01 - Dead - pfBuzzSaw\"", log.ToString());
		Assert.Equal("Level 1", Text("/_CamPowerUp/badgeHolder/tmLevel"));
		Assert.False(Blob().bReady);
	}
}
