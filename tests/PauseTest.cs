/*
 * Checks the in-level pause menu through LevelTest's helpers. Play opens the level and returns its
 * Player, Jump drags, and Pauses takes a count and the button that ends the pause. Time scale,
 * saved music and sound choices, restart, the look-around camera and two unlocks reached by
 * repeated pausing are each tested.
 */
using UnityEngine;
using Xunit;

public class PauseTest : LevelTest
{
	[Fact]
	public void PauseStopsTimeAndResumeRestoresIt()
	{
		Play();
		Tap("butPause");
		// Pausing sets timeScale to 0, so Time.time stands still through the wait. Resuming sets
		// it to 0.88, not 1.
		Assert.Equal(0, Time.timeScale);
		Assert.Null(GameObject.Find("HudMenu"));
		float t = Time.time;
		Host.Wait(0.5f);
		Assert.Equal(t, Time.time);
		Tap("butResume");
		Assert.Equal(0.88f, Time.timeScale);
		Assert.Null(GameObject.Find("PauseMenu"));
		Assert.NotNull(GameObject.Find("butPause"));
	}

	[Fact]
	public void MusicAndSoundChoicesAreSavedAndHonouredOnTheNextLoad()
	{
		Play();
		AudioSource music = GameObject.Find("pfMusicInGame").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Tap("butPause");
		Tap("butMusic");
		Tap("butSoundfx");
		Assert.False(music.isPlaying);
		Assert.False(SoundManger.bPlaySound);
		// The choices go into plain PlayerPrefs as the strings "True" and "False".
		Assert.Equal("False", PlayerPrefs.GetString("music"));
		Assert.Equal("False", PlayerPrefs.GetString("sound"));
		Tap("butRestart");
		Host.Step();
		// Sound and music are turned back on by hand, so the next Load has to re-apply the saved
		// choices to turn them off.
		SoundManger.bPlaySound = true;
		music.Play();
		Load("L01");
		Assert.False(music.isPlaying);
		Assert.False(SoundManger.bPlaySound);
		Tap("butPowerUpPlay");
		Tap("butPause");
		Assert.True(Visible("butMusicOff") && !Visible("butMusic"));
		Assert.True(Visible("butSoundfxOff") && !Visible("butSoundfx"));
		// init hooks only the active buttons, so a touch there reaches butMusic (butMusicOff starts inactive).
		Tap("butMusic");
		Assert.True(music.isPlaying);
		Assert.Equal("True", PlayerPrefs.GetString("music"));
	}

	[Fact]
	public void RestartReloadsTheLevelAndLevelReturnsToTheLevelMenu()
	{
		Player p = Play();
		Jump(100, 100);
		Pauses(1, "butRestart");
		Assert.Equal("L01", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("/_CamPowerUp"));
		Assert.Equal(0, Blob().nJumps);
		// Restarting builds a new Player with no jumps.
		Assert.NotSame(p, Blob());
		// Only the new level's script listens to the drags.
		Assert.Single(((System.Delegate)typeof(FingerGestures).GetField("OnFingerDragBegin", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).GetInvocationList());
		Tap("butPowerUpPlay");
		Pauses(1, "butLevel");
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("/_CamLevel"));
		// Leaving by butLevel opens the menu straight at the level camera.
		Assert.Null(GameObject.Find("/_CamMain"));
	}

	[Fact]
	public void LookAroundPansWithinTheBoundsCoastsAndReturnsToPlay()
	{
		Player p = Play();
		Camera cam = GameObject.Find("MainCamera").GetComponent<Camera>();
		Tap("butLook");
		// In look mode a drag pans the camera at PanZoom depth instead of jumping. The pan coasts
		// on after release and has stopped within two seconds.
		Jump(-60, 0);
		Assert.Equal(0, p.nJumps);
		Assert.Equal(_Global.PanZoom, cam.transform.position.z);
		float x = cam.transform.position.x;
		Host.Wait(0.2f);
		Assert.True(cam.transform.position.x > x);
		Host.Wait(2);
		x = cam.transform.position.x;
		Host.Wait(0.5f);
		Assert.Equal(x, cam.transform.position.x);
		float maxX = 0;
		// maxX is the right-most object position, skipping anything at x 9000 or beyond. A long
		// drag must stop the camera at maxX times PanBorder.
		foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject)))
			if (g.transform.position.x < 9000)
				maxX = Mathf.Max(maxX, g.transform.position.x);
		Jump(-600, 0);
		Host.Wait(4);
		Assert.Equal(maxX * _Global.PanBorder, cam.transform.position.x, 3);
		Pauses(1, "butResume");
		Host.Wait(0.5f);
		Assert.Equal(p.x, cam.transform.position.x, 0);
		// Q re-enters look mode, so a drag again pans the camera rather than jumping.
		Host.Key(KeyCode.Q);
		Host.Step();
		Jump(100, 100);
		Assert.Equal(0, p.nJumps);
		Assert.Equal(_Global.PanZoom, cam.transform.position.z);
	}

	[Fact]
	public void MoreThanTenPausesInTheCreditsUnlockEveryLevel()
	{
		foreach (int n in new[] { 10, 11 })
		{
			Load("_MainMenu");
			Tap("butCredits");
			Host.Step();
			Pauses(n, "butLevel");
			Assert.NotNull(GameObject.Find("/_CamMain"));
			Tap("butPlay");
			// Ten pauses leave the locks as they were; eleven open every level up to 50.
			Assert.Equal(n > 10, !Visible("butLevel50/lock"));
			Assert.Equal(n == 10, Visible("butLevel2/lock"));
		}
	}

	[Fact]
	public void MoreThanFourPausesOnLevelOnePutHeartsInPlaceOfStars()
	{
		foreach (int n in new[] { 4, 5 })
		{
			Play();
			Pauses(n, "butLevel");
			// Five pauses on level 1 set bValentine; four do not.
			Assert.Equal(n > 4, _Global.bValentine);
		}
		// The heart prefabs replace the star ones; the player's streak pop-up shows which were loaded.
		Player p = Play();
		// goAwesome is private, so it is read by reflection. Its prefab name shows the heart set
		// was loaded.
		Assert.StartsWith("pfAwesomeHeart", ((GameObject)typeof(Player).GetField("goAwesome", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(p)).name);
	}
}
