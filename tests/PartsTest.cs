/*
 * Checks the game's smaller services one by one: share text, device flags, ad and analytics plugin
 * calls, scene loading, the screen fade, sounds and debug keys. Plugin calls are not really made;
 * they are written to log as lines of text, so most checks compare lines. Logged checks that lines
 * came in order and then empties log, so the next step starts from nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Share text, device setup, ads, analytics, loading, fade, sounds, debug keys.
public class PartsTest : GameTest
{
	// The lines appear in the log in this order; the log is then cleared.
	void Logged(params string[] lines)
	{
		string s = log.ToString();
		int at = 0;
		foreach (string l in lines)
		{
			// The trailing newline stops a line from matching the start of a longer one. Searching
			// from at enforces order.
			int i = s.IndexOf(l + "\n", at);
			Assert.True(i >= 0, "not logged in order: " + l + "\n" + s);
			// The next search starts just before this match's newline, so two equal entries in
			// lines need two separate occurrences in the log.
			at = i + l.Length;
		}
		log.GetStringBuilder().Clear();
	}

	int Count(string line)
	{
		// Only exact whole lines count, so a longer line containing the text does not.
		return log.ToString().Split('\n').Count(l => l == line);
	}

	static void Play(string level)
	{
		Load(level);
		// A level opens on the power-up screen, and play begins only when its play button is
		// tapped.
		Tap("/_CamPowerUp/butPowerUpPlay");
	}

	[Fact]
	public void ShareMessageFillsScoreAndLevel()
	{
		string m = _SocialNet.strMsg("120", 5);
		Assert.Matches(@"^\S+ ! Scored 120 points on Level 5 of #FlubbyWorld - .+$", m);
		// The call is repeated twenty times. Every result must keep the score and level and, with
		// the third argument false, leave out the hashtag.
		for (int i = 0; i < 20; i++)
		{
			m = _SocialNet.strMsg("7", 12, false);
			Assert.Contains("Scored 7 points on Level 12 - ", m);
			Assert.DoesNotContain("#FlubbyWorld", m);
		}
	}

	[Fact]
	public void DeviceSetupSetsVersionAndFlags()
	{
		Load("_MainMenu");
		Assert.Equal("1.3.12", SetDevice.strVersion);
		Assert.True(SetDevice.bHeyzap && SetDevice.bHeyzapAdds && SetDevice.bNotSamsungDevice);
		Assert.False(SetDevice.bAmazon || SetDevice.bWeb || SetDevice.bEveryPlay);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		// A second setDevice call in the same run keeps 1.3.12. After Restart the same model gives
		// 1.2.12, bAmazon, no bHeyzap flags and quality level 2.
		SystemInfo.deviceModel = "Amazon KFTT";
		SetDevice.setDevice();
		Assert.Equal("1.3.12", SetDevice.strVersion);

		Restart();
		SystemInfo.deviceModel = "Amazon KFTT";
		SetDevice.setDevice();
		Assert.Equal("1.2.12", SetDevice.strVersion);
		Assert.True(SetDevice.bAmazon);
		Assert.False(SetDevice.bHeyzap || SetDevice.bHeyzapAdds);
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		Restart();
		// This operating system keeps the default version but clears the store and service flags.
		SystemInfo.operatingSystem = "Windows Phone 8";
		SetDevice.setDevice();
		Assert.Equal("1.3.12", SetDevice.strVersion);
		Assert.False(SetDevice.bHeyzap || SetDevice.bHeyzapAdds || SetDevice.bAmazon);
	}

	[Fact]
	public void BannersForMenuPreGameAndPlay()
	{
		// Banners are requested only while this flag is set.
		SetDevice.bShowFlurryAdds = true;
		Load("_MainMenu");
		// The menu fetches the bottom and top spaces, removes all three spaces, then places the
		// other banner at the top.
		Logged("FlurryAndroid.fetchAdsForSpace(\"Bottom\", FlurryAdPlacement.BOTTOM_BANNER)",
			"FlurryAndroid.fetchAdsForSpace(\"Top\", FlurryAdPlacement.CENTERED_BANNER)",
			"FlurryAndroid.removeAd(\"Top\")", "FlurryAndroid.removeAd(\"Bottom\")", "FlurryAndroid.removeAd(\"Full\")",
			"MobclixAndroid.hideBanner(true)", "MobclixAndroid.getAd()",
			"MobclixAndroid.createBanner(MobclixAndroidAd.SPECIAL_AD, MobclixAdPlacement.kMobclixAdPositionTopCenter)");
		Load("L01");
		Logged("MobclixAndroid.hideBanner(true)", "MobclixAndroid.createBanner(MobclixAndroidAd.SPECIAL_AD, MobclixAdPlacement.kMobclixAdPositionTopCenter)");
		// Starting play removes the full-screen space, shows the bottom banner and moves the other
		// banner to the bottom.
		Tap("/_CamPowerUp/butPowerUpPlay");
		Logged("FlurryAndroid.removeAd(\"Full\")", "FlurryAndroid.displayAd(\"Bottom\", FlurryAdPlacement.BOTTOM_BANNER, 5000)",
			"MobclixAndroid.hideBanner(true)", "MobclixAndroid.createBanner(MobclixAndroidAd.SPECIAL_AD, MobclixAdPlacement.kMobclixAdPositionBottomCenter)");
	}

	[Fact]
	public void AdPlacementsAndRemoval()
	{
		// Space names decide placement: Full is an interstitial, Top and Mid are centered banners,
		// and Bottom is a bottom banner. The number passed never shows in the logged calls.
		Adverts.DisplayAd("Full", 2);
		Adverts.FetchAd("Top", 1);
		Adverts.FetchAd("Mid", 7);
		Adverts.bIsAdAvail("Bottom", 0);
		Logged("FlurryAndroid.displayAd(\"Full\", FlurryAdPlacement.INTERSTITIAL_GAMEPLAY, 5000)",
			"FlurryAndroid.fetchAdsForSpace(\"Top\", FlurryAdPlacement.CENTERED_BANNER)",
			"FlurryAndroid.fetchAdsForSpace(\"Mid\", FlurryAdPlacement.CENTERED_BANNER)",
			"FlurryAndroid.checkIfAdIsAvailable(\"Bottom\", FlurryAdPlacement.BOTTOM_BANNER, 5000)");
		_ShowAdds.RemoveAdds();
		// With the default flags, removal only hides the other banner. After the two flags flip,
		// removal removes the three spaces instead, and ShowAddsPreGame logs nothing more.
		Assert.Equal("MobclixAndroid.hideBanner(true)\n", log.ToString());
		SetDevice.bShowFlurryAdds = true;
		SetDevice.bShowMobClixAdds = false;
		log.GetStringBuilder().Clear();
		_ShowAdds.RemoveAdds();
		_ShowAdds.ShowAddsPreGame();
		Assert.Equal("FlurryAndroid.removeAd(\"Top\")\nFlurryAndroid.removeAd(\"Bottom\")\nFlurryAndroid.removeAd(\"Full\")\n", log.ToString());
	}

	[Fact]
	public void AnalyticsSessionStartsOnceAndEventsAreLogged()
	{
		Load("_MainMenu");
		Tap("_CamMain/butPlay");
		Play("L01");
		Tap("_CamHud/HudMenu/hudHolder/butPause");
		Load("_MainMenu");
		Log.init();
		// Two menu loads and a further init must still give exactly one session start.
		Assert.Equal(1, Count("FlurryAndroid.onStartSession(\"YOUR_FLURRY_API_KEY\", true, false)"));
		Logged("FlurryAndroid.logEvent(\"Main - Play\", false)", "FlurryAndroid.logEvent(\"L01 - Pause\", false)");
	}

	[Fact]
	public void LoadingScreenLoadsByIndexAndName()
	{
		// With no LoadingScreen in the scene, the static Load only logs an error and loads
		// nothing.
		LoadingScreen.Load(3);
		Host.Step();
		Assert.Equal("", Application.loadedLevelName);
		Assert.Contains("Loading Screen is not existing in scene.", log.ToString());
		GameObject go = new GameObject("loading");
		go.AddComponent<LoadingScreen>();
		GameObject two = new GameObject("two");
		two.AddComponent<LoadingScreen>();
		Host.Step();
		// A second LoadingScreen removes itself within one frame, so only the first one is kept; a
		// destroyed object compares equal to null.
		Assert.True(two == null);
		Assert.False(go.guiTexture.enabled);
		LoadingScreen.Load(3);
		// Load shows the overlay texture at once, and the scene changes on the next frame, with
		// index 3 giving L03.
		Assert.True(go.guiTexture.enabled);
		Host.Step();
		Assert.Equal("L03", Application.loadedLevelName);
		LoadingScreen.Load("L888");
		Host.Step();
		Assert.Equal("L888", Application.loadedLevelName);
		// The loading object survives the scene change and hides its texture again afterwards.
		Assert.True(go != null);
		Assert.False(go.guiTexture.enabled);
	}

	[Fact]
	public void LoadingOverlayShownBetweenScenes()
	{
		Load("_MainMenu");
		// The overlay camera exists only across a scene change and is gone one frame later.
		Assert.Null(GameObject.Find("_CamLoading"));
		Tap("_CamMain/butCredits");
		Assert.Equal("L888", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("_CamLoading/AnchorShop/tmLoading"));
		Host.Step();
		Assert.Null(GameObject.Find("_CamLoading"));
	}

	[Fact]
	public void FadeReachesOpaqueAndClearAtItsSpeed()
	{
		FadeScreen fs = new GameObject("fade").AddComponent<FadeScreen>();
		// At speed 2 a full fade takes 0.5 s. After 0.25 s alpha is about 0.5, and after 0.55 s it
		// is clamped at 1; fading in reverses this to 0.
		fs.setFade(2);
		fs.FadeOut();
		Host.Wait(0.25f);
		Assert.InRange(GUI.color.a, 0.45f, 0.55f);
		Assert.False(fs.bFinished());
		Host.Wait(0.3f);
		Assert.Equal(1f, GUI.color.a);
		Assert.True(fs.bFinished());
		fs.FadeIn();
		Host.Wait(0.25f);
		Assert.InRange(GUI.color.a, 0.45f, 0.55f);
		Host.Wait(0.3f);
		Assert.Equal(0f, GUI.color.a);
		Assert.True(fs.bFinished());
	}

	[Fact]
	public void SoundPlaysTheIndexedClipUnlessSoundIsOff()
	{
		SoundManger.init();
		SoundManger.PlaySound(SoundManger.AC_JUMP);
		Assert.Equal("jump", SoundManger.audSrc.lastOneShot.name);
		SoundManger.bPlaySound = false;
		// With bPlaySound false the call plays nothing, so the last clip played is still "jump".
		SoundManger.PlaySound(SoundManger.AC_PICKUP);
		Assert.Equal("jump", SoundManger.audSrc.lastOneShot.name);
	}

	[Fact]
	public void DebugKeysMoveThePlayerZoomAndSwitchTheCamera()
	{
		Play("L01");
		Host.Wait(2);
		Transform p = GameObject.Find("_Flubber_").transform;
		Camera cam = Find<Camera>("MainCamera");
		Vector3 at = p.position;
		Host.Key(KeyCode.W);
		Host.Step();
		// W lifts the player more than 2 units in one frame. A, D and S then move it about 3 units
		// left, right and down, within 1 unit.
		Assert.True(p.position.y > at.y + 2, "W");
		Host.Wait(1);
		foreach ((KeyCode key, float dx, float dy) in new[] { (KeyCode.A, -1f, 0f), (KeyCode.D, 1f, 0f), (KeyCode.S, 0f, -1f) })
		{
			at = p.position;
			Host.Key(key);
			Host.Step();
			Assert.True(Vector3.Distance(at + new Vector3(dx, dy) * 3, p.position) < 1, key.ToString());
		}
		Host.Wait(1);
		float z = cam.transform.position.z;
		Host.Key(KeyCode.Z);
		Host.Step();
		// Z pulls the camera back by 8 to 10 units, and X puts it back exactly.
		Assert.InRange(cam.transform.position.z, z - 10, z - 8);
		Host.Key(KeyCode.X);
		Host.Step();
		Assert.Equal(z, cam.transform.position.z);
		Host.Key(KeyCode.Alpha1);
		Host.Step();
		// Key 1 switches to an orthographic camera of size 50, and key 2 switches back to
		// perspective.
		Assert.True(cam.orthographic);
		Assert.Equal(50, cam.orthographicSize);
		Host.Key(KeyCode.Alpha2);
		Host.Step();
		Assert.False(cam.orthographic);
	}
}
