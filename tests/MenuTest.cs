/*
 * Drives the main-menu scene through the shared test host and checks what it shows. Load brings a
 * scene up, Tap presses a button by path or name, and Menu finds the scene's _Menu object, whose
 * cameras, scroll bar and level buttons each check reads. Saved records are written with
 * EncryptedPlayerPrefs before Load, because the menu reads them as it starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Main menu start-up, main-menu buttons, level menu.
public class MenuTest : GameTest
{
	static _Menu Menu()
	{
		return Find<_Menu>("_Menu");
	}

	// The level button's part, active or not.
	static GameObject Part(int level, string part)
	{
		// Inactive children are searched too, since the level camera starts inactive. Part names
		// such as "lock" repeat under every button, so the parent's name "butLevel"+level picks
		// the right one. First throws if nothing matches.
		return Menu().camLevel.GetComponentsInChildren<Transform>(true).First(t => t.name == part && t.parent.name == "butLevel" + level).gameObject;
	}

	static bool Shown(int level, string part)
	{
		// Visibility is judged by the renderer's enabled flag, not by whether the object is
		// active.
		return Part(level, part).renderer.enabled;
	}

	[Fact]
	public void StartUpShowsMainMenuWithNumberedLevelsLocksAndGoalIcons()
	{
		Load("_MainMenu");
		Assert.True(Menu().camMain.gameObject.activeInHierarchy);
		Assert.False(Menu().camLevel.gameObject.activeInHierarchy);
		Assert.NotNull(GameObject.Find("_world_"));
		tk2dTextMesh[] numbers = Menu().camLevel.GetComponentsInChildren<tk2dTextMesh>(true).Where(t => t.name == "txtLevel").ToArray();
		// The 50 number labels must come in hierarchy order, 1 to 50, and the next check puts each
		// one under its matching butLevelN button.
		Assert.Equal(Enumerable.Range(1, 50).Select(i => "" + i), numbers.Select(t => t.Shown));
		Assert.Equal(Enumerable.Range(1, 50).Select(i => "butLevel" + i), numbers.Select(t => t.transform.parent.name));
		Assert.Equal("levelHolder5", Part(41, "lock").transform.parent.parent.name);
		// With no saved progress only level 1 is open.
		Assert.False(Shown(1, "lock"));
		Assert.True(Shown(2, "lock"));
		Assert.False(Shown(1, "time") || Shown(1, "jump") || Shown(1, "star"));
		// The loading overlay already holds its text but stays inactive until a scene change.
		Assert.Equal("Loading...", _Global.camLoading.GetComponentsInChildren<tk2dTextMesh>(true)[0].Shown);
		Assert.False(_Global.camLoading.activeSelf);

		// L01 goals: 10 stars, 2 jumps, 5 s; the icon shows where the record meets the goal.
		Restart();
		EncryptedPlayerPrefs.SetInt("levelHighestPlayed", 3);
		EncryptedPlayerPrefs.SetFloat("L01_time", 5);
		EncryptedPlayerPrefs.SetInt("L01_jump", 3);
		EncryptedPlayerPrefs.SetInt("L01_star", 10);
		EncryptedPlayerPrefs.SetFloat("L02_time", 7.5f);
		EncryptedPlayerPrefs.SetInt("L02_jump", 4);
		EncryptedPlayerPrefs.SetInt("L02_star", 19);
		Load("_MainMenu");
		// L01's record is 5 s (meets 5), 3 jumps (misses 2) and 10 stars (meets 10), so only the
		// time and star icons are drawn.
		Assert.Equal(new[] { true, false, true }, new[] { "time", "jump", "star" }.Select(p => Shown(1, p)));
		// L02's record of 7.5 s, 4 jumps and 19 stars lights only its jump icon.
		Assert.Equal(new[] { false, true, false }, new[] { "time", "jump", "star" }.Select(p => Shown(2, p)));
		// levelHighestPlayed 3 opens levels 1 to 3; level 4 keeps its lock.
		Assert.Equal(new[] { false, false, false, true }, new[] { 1, 2, 3, 4 }.Select(i => Shown(i, "lock")));
	}

	[Fact]
	public void MainMenuButtonsOpenLevelMenuCreditsAndServices()
	{
		// starCash is stored as a string and appears unchanged on the level menu's star counter.
		EncryptedPlayerPrefs.SetString("starCash", "1234");
		Load("_MainMenu");
		Tap("/_CamMain/butPlay");
		Assert.False(Menu().camMain.gameObject.activeInHierarchy);
		Assert.Null(GameObject.Find("_world_"));
		Assert.Equal("1234", Text("/_CamLevel/tmStars"));
		Tap("/_CamLevel/butBack");
		Tap("/_CamMain/butEmail");
		// log gathers the platform plugin calls as text, so these checks match call strings; the
		// email check matches only the start of the subject.
		Assert.Contains("EtceteraAndroid.showEmailComposer(\"support@studio.example\", \"Feedback - Flubby World - 1.3.12 ", log.ToString());
		Tap("/_CamMain/Anchor/butFB");
		Assert.Contains("EtceteraAndroid.showCustomWebView(\"" + _SocialNet.FBLink + "\", true, false)", log.ToString());
		Tap("/_CamMain/Anchor/butTwitter");
		Assert.Contains("EtceteraAndroid.showCustomWebView(\"" + _SocialNet.TwitterLink + "\", true, false)", log.ToString());
		Tap("/_CamMain/Anchor/butHeyzap");
		Assert.Contains("HeyzapLib.showLeaderboards()", log.ToString());
		Tap("/_CamMain/butCredits");
		Assert.Equal("L888", Application.loadedLevelName);
	}

	[Fact]
	public void LevelMenuLoadsUnlockedLevelsOnly()
	{
		Load("_MainMenu");
		Tap("/_CamMain/butPlay");
		// Level 2 is locked, so no tap loads it: the first two taps play "upset" and the third
		// plays "babble4".
		for (int i = 0; i < 3; i++)
		{
			Tap("butLevel2");
			Assert.Equal(i < 2 ? "upset" : "babble4", SoundManger.audSrc.lastOneShot.name);
		}
		Assert.Equal("_MainMenu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("butLevel2"));
		Tap("butLevel1");
		Assert.Equal("L01", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("_Main"));

		Restart();
		EncryptedPlayerPrefs.SetInt("levelHighestPlayed", 12);
		Load("_MainMenu");
		Tap("/_CamMain/butPlay");
		// With levelHighestPlayed 12, level 12 itself is open.
		Tap("butLevel12");
		Assert.Equal("L12", Application.loadedLevelName);
	}

	[Fact]
	public void BackAndEscapeReturnToMainMenuAndEscapeThereQuits()
	{
		Load("_MainMenu");
		Tap("/_CamMain/butPlay");
		Tap("/_CamLevel/butBack");
		Assert.True(Menu().camMain.gameObject.activeInHierarchy);
		Assert.False(Menu().camLevel.gameObject.activeInHierarchy);
		Tap("/_CamMain/butPlay");
		// Escape in the level menu goes back to the main menu without quitting, and only a second
		// Escape there sets Host.Quit. Each key needs a Host.Step so the frame reads it.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.NotNull(GameObject.Find("/_CamMain/butPlay"));
		Assert.False(Host.Quit);
		Host.Key(KeyCode.Escape);
		Host.Step();
		Assert.True(Host.Quit);
	}

	[Fact]
	public void ScrollPositionIsSavedAndRestored()
	{
		Load("_MainMenu");
		Tap("/_CamMain/butPlay");
		// The scroll value is saved under levelPositionX when a level is picked, and the menu puts
		// it back on its next load.
		Menu().scrollLevel.scrollValue = 0.4f;
		Tap("butLevel3");
		Assert.Equal(0.4f, EncryptedPlayerPrefs.GetFloat("levelPositionX", 0));
		Restart();
		Load("_MainMenu");
		Assert.Equal(0.4f, Menu().scrollLevel.scrollValue);
	}
}
