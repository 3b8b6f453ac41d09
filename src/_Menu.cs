/*
 * Runs the main menu and level-select screens. Awake creates the objects that outlive scene loads
 * (music, loading camera, optional managers), guarded by _Global flags. Start reads level targets
 * into LevelDictionary, builds 50 level buttons from one prefab, shows earned medals and unlock
 * state from saved prefs, and subscribes the button handlers. showMainMenu and showLevelMenu swap
 * the active camera and set bMain, which decides whether Escape quits or goes back. Level presses
 * load a scene by its zero-padded number and store the scroll position in _Global before saving
 * settings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class _Menu : MonoBehaviour
{
	public tk2dCamera camMain;
	public tk2dCamera camLevel;
	public UIScrollBar scrollLevel;

	/// <summary>
	/// Fader created in Start; every show method fades in through it, so it must exist before
	/// either screen is shown.
	/// </summary>
	private FadeScreen	fs;
	/// <summary>
	/// Buttons wired to ButPressMainMenu in Start.
	/// </summary>
	private List<tk2dButton> lButMain = new List<tk2dButton>();
	/// <summary>
	/// Fifty level buttons plus butBack, all wired to ButPressLevel.
	/// </summary>
	private List<tk2dButton> lButLevel = new List<tk2dButton>();
	/// <summary>
	/// Keyed by padded level id such as "L01". SetLevel fills it, and Start indexes it for every
	/// level, so a missing id throws KeyNotFoundException during Start.
	/// </summary>
	private Dictionary<string, LevelData> LevelDictionary = new Dictionary<string, LevelData>(); 
	private GameObject goWorld;
	private tk2dTextMesh tmStarCash;
	private GameObject butGameCenter;
	private GameObject butHeyzap;
	private GameObject butEveryPlay;
	
	/// <summary>
	/// True while the main screen is showing; Update reads it when Escape is pressed.
	/// </summary>
	private bool bMain = true;
	/// <summary>
	/// One-shot flag so the scroll bar is restored on the first Update, after Start has built the
	/// buttons.
	/// </summary>
	private bool bUpdate;

	/// <summary>
	/// Counts presses on locked levels. Counts 0 and 1 play the upset sound; from count 2 on, the
	/// babble sound plays.
	/// </summary>
	private int babbleCount;
	
	private GameObject musicInGame;
	private GameObject camLoading;
	private GameObject GCManager;
	private GameObject flurryManager;

	private bool bDebug;

	void OnApplicationFocus(bool focus)
	{
		if (focus)
			Log.init();	
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
			Log.EndSession();
	}

	void OnApplicationQuit()
	{
		Log.EndSession();
		
		if (SetDevice.bShowAppBrain)
			AppLift.AppBrain.GetAds().ShowInterstitial(true);		
	}

	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Lang.init();
		SetDevice.setDevice();
		// Must run before the button loop below, which reads LevelDictionary for each level.
		SetLevel();
		
		_Global.ppLoadSettings();
		
		if (SetDevice.bShowAppBrain)
			AppLift.AppBrain.Init(); 

		_ShowAdds.ShowAddsMainMenu();
				
		GameObject goFader = (GameObject)Instantiate(Resources.Load("pfFader"));
		fs = goFader.GetComponent<FadeScreen>();
		fs.FadeIn();

		// do level menu.
		GameObject pfLevelButton = (GameObject)Instantiate(Resources.Load("pfbutLevel"));
		GameObject go = null;
		tk2dButton but = null;
		
		Utils.SetLayerRecursively(pfLevelButton.gameObject, "ScrollLayer"); 
		
		tmStarCash = GameObject.Find("tmStars").GetComponent<tk2dTextMesh>();
		goWorld = GameObject.Find("_world_");			
		lButLevel.Clear();
		GameObject goHolder = GameObject.Find("levelHolder1");

		// Ten buttons per holder: levels 1-10 go in levelHolder1, 11-20 in levelHolder2, and so on
		// up to 41-50 in levelHolder5.
		for (int i = 0; i < 50; i++)
		{
			int nLevel = i + 1;
			
			if (nLevel == 11)
				goHolder = GameObject.Find("levelHolder2");
			
			if (nLevel == 21)
				goHolder = GameObject.Find("levelHolder3");
			
			if (nLevel == 31)
				goHolder = GameObject.Find("levelHolder4");
			
			if (nLevel == 41)
				goHolder = GameObject.Find("levelHolder5");

			go = Instantiate(pfLevelButton) as GameObject;
			but = go.GetComponent<tk2dButton>();
			but.name = "butLevel" + nLevel;
			AddToList(lButLevel, but);						
			but.transform.parent = goHolder.transform;

			Component[] spSprite = but.GetComponentsInChildren(typeof(tk2dSprite));
			// Zero-padded id, e.g. level 7 gives "L07" and level 12 gives "L12"; this matches the
			// LevelDictionary keys and the pref key prefix.
			string strLevel = "L" + nLevel;
			
			if (nLevel < 10)			
				strLevel = "L0" + nLevel;
			
			string strTimeUID = strLevel + "_time"; 
			string strJumpUID = strLevel + "_jump"; 
			string strStarUID = strLevel + "_star"; 
			
			// Each flag means "not earned yet"; a child sprite whose flag stays true is hidden.
			bool bTime = true;
			bool bJump = true;
			bool bStar = true;
			
			// The default of -1 means nothing was ever saved, which counts as not earned.
			float timeSec = EncryptedPlayerPrefs.GetFloat(strTimeUID, -1);
			int nJumps = EncryptedPlayerPrefs.GetInt(strJumpUID, -1);
			int nStars = EncryptedPlayerPrefs.GetInt(strStarUID, -1);
            
			// Time and jumps are earned at or below the target, stars at or above it. For example,
			// target time 30 and saved 28.5 clears bTime, so the time icon stays visible.
			if (timeSec != -1 && timeSec <= LevelDictionary[strLevel].time)			
				bTime = false;			
            
			if (nJumps != -1 && nJumps <= LevelDictionary[strLevel].jump)
				bJump = false;

			if (nStars != -1 && nStars >= LevelDictionary[strLevel].star)
				bStar = false;

			foreach (tk2dSprite sp in spSprite)
			{
				if (sp.name == "time" && bTime == true)
					sp.renderer.enabled = false;
				
				if (sp.name == "jump" && bJump == true)
					sp.renderer.enabled = false;
				
				if (sp.name == "star" && bStar == true)
					sp.renderer.enabled = false;
			}
			
			// i is zero-based, so level n is unlocked when n <= levelHighestPlayed. With 3 saved,
			// levels 1-3 lose their lock. ButPressLevel uses the same rule.
			if (i < _Global.levelHighestPlayed || _Global.bUnlockAllLevels)
				GameObject.Find("butLevel" + nLevel + "/lock").renderer.enabled = false;

			// This path lookup works only because the clone was renamed to butLevelN above.
			tk2dTextMesh tm =  GameObject.Find("butLevel" + nLevel + "/txtLevel").GetComponent<tk2dTextMesh>();
			tm.text = string.Empty + nLevel; 
			tm.Commit();
			
			// Scene placeholders named pfbutLevelN supply each button's position and are destroyed
			// once it has been copied.
			GameObject goPos = GameObject.Find("pfbutLevel" + nLevel);
			but.transform.position = goPos.transform.position;			
			
			Destroy(goPos);
		}

		Destroy(pfLevelButton);
		
		// The back button joins the level list, so ButPressLevel handles it by name.
		AddToList(lButLevel, GameObject.Find("butBack").GetComponent<tk2dButton>());
		
		AddToList(lButMain, GameObject.Find("/_CamMain/butPlay").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/butEmail").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/butCredits").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/Anchor/butFB").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/Anchor/butTwitter").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/Anchor/butGameCenter").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/Anchor/butHeyzap").GetComponent<tk2dButton>());
		AddToList(lButMain, GameObject.Find("/_CamMain/Anchor/butEveryPlay").GetComponent<tk2dButton>());
		
		for (int i = 0; i < lButMain.Count; i++)
			lButMain[i].ButtonPressedEvent += ButPressMainMenu;

		for (int i = 0; i < lButLevel.Count; i++)
			lButLevel[i].ButtonPressedEvent += ButPressLevel;						

		// Cached so showMainMenu can hide these and re-show only the ones the device settings
		// enable.
		butGameCenter = GameObject.Find("/_CamMain/Anchor/butGameCenter");
		butHeyzap = GameObject.Find("/_CamMain/Anchor/butHeyzap");
		butEveryPlay = GameObject.Find("/_CamMain/Anchor/butEveryPlay");
		
		if (_Global.bShowLevelSelection)
			showLevelMenu();
		else
			showMainMenu();
		
		iTween.Defaults.easeType = iTween.EaseType.linear;
		iTween.Defaults.delay = 0;
		iTween.Defaults.loopType = iTween.LoopType.none;
		iTween.Defaults.easeType = iTween.EaseType.linear;
		iTween.Defaults.isLocal = false; 
		iTween.Defaults.space = Space.Self;
		
		SoundManger.init();
		
		if (SetDevice.bHeyzap)
			HeyzapLib.load(true);

		if (SetDevice.bHeyzapAdds)
			HeyzapLib.enableAds();   
		
		_SocialNet.initFB();
		_SocialNet.initTwitter();		
	}

	private void AddToList(List<tk2dButton> lBut, tk2dButton but)
	{
		lBut.Add(but);
	}

	/// <summary>
	/// Each levelData entry is comma-separated as id, star, jump, time. For example "L01, 3, 5, 20"
	/// gives key "L01" with star 3, jump 5, time 20. A duplicate id throws in Add, and a
	/// non-numeric field throws FormatException.
	/// </summary>
	public void SetLevel()
	{
		string[] arrSplit;
		
		for (int i = 0; i < _LevelData.levelData.Length; i++)
		{
			arrSplit = _LevelData.levelData[i].Split(','); 
			LevelData level = new LevelData();
			level.star = Convert.ToInt16(arrSplit[1].Trim());
			level.jump = Convert.ToInt16(arrSplit[2].Trim());
			level.time = Convert.ToInt16(arrSplit[3].Trim());
			LevelDictionary.Add(arrSplit[0].Trim(), level); 			
		}		
	}

	// Update is called once per frame
	void Update()
	{
		if (bUpdate == false)
		{
			bUpdate = true;
			
			// Restores the value ButPressLevel saved. A value of 0 and an unset value both start
			// the scroll at 0.
			if (_Global.levelPositionX != 0)
				scrollLevel.scrollValue = _Global.levelPositionX;
			else
				scrollLevel.scrollValue = 0f;
		}
		
		// Escape quits from the main screen and returns to it from level select.
		if(Input.GetKeyDown(KeyCode.Escape))
		{ 
			if (bMain)
			{ 
				Application.Quit();
			}
			else
			{
				SoundManger.PlaySound(SoundManger.AC_BUB);
				showMainMenu();
			}
		}		
	}

	/// <summary>
	/// Dispatches on the pressed button's name. The bubble sound at the end plays for every press,
	/// including names no case matches.
	/// </summary>
	void ButPressMainMenu(tk2dButton b)
	{
		switch (b.name)
		{
		case "butAchievement": 
			break;

		case "butFB": 
			EtceteraAndroid.showCustomWebView(_SocialNet.FBLink, true, false);
			Log.logEvent("Main - Facebook", false);
			// Web builds also open the link in a new browser tab through page JavaScript.
			if (SetDevice.bWeb)
				Application.ExternalEval("window.open('" + _SocialNet.FBLink + "','_blank')" );	
			break;

		case "butTwitter": 			
			EtceteraAndroid.showCustomWebView(_SocialNet.TwitterLink, true, false);
			Log.logEvent("Main - Twitter", false);
			if (SetDevice.bWeb)
				Application.ExternalEval("window.open('" + _SocialNet.TwitterLink + "','_blank')" );
			break;
			
		case "butEmail": 		
			// The subject carries the version string, device model and operating system.
			EtceteraAndroid.showEmailComposer("support@studio.example", "Feedback - Flubby World - " + SetDevice.strVersion + " " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem, "Tell us what you like...", false);    		    
			Log.logEvent("Main - Email", false);
			break;
		
		case "butHeyzap":					
			HeyzapLib.showLeaderboards();
			Log.logEvent("Main - Heyzap", false);
			break;
			
		case "butEveryPlay":					
			Everyplay.SharedInstance.Show();  
			Log.logEvent("Main - EevryPlay", false);
			break;

		// Credits 
		case "butCredits": 
			Log.logEvent("Main - Credits", false);
			_Global.ShowLoading(true);
			// The credits are a separate scene, loaded behind the loading screen.
			Application.LoadLevel("L888");						
			break;
			
		// Level Select
		case "butPlay": 
			Log.logEvent("Main - Play", false);
			showLevelMenu();
			break;
		}
		
		SoundManger.PlaySound(SoundManger.AC_BUB);
	}

	void ButPressLevel(tk2dButton b)
	{		
		string constName = "butLevel";
		
		if (b.name.StartsWith(constName)) 
		{
			// The level number comes from the name suffix: "butLevel12" gives 12.
			int nCountLevel = Convert.ToInt16(b.name.Substring(constName.Length, b.name.Length - constName.Length));
			
			// Same unlock rule as the lock icon in Start: a level is playable when its number is
			// at most levelHighestPlayed, or when all levels are unlocked.
			if (nCountLevel < _Global.levelHighestPlayed + 1 || _Global.bUnlockAllLevels)
			{
				SoundManger.PlaySound(SoundManger.AC_BUB);
				camLevel.gameObject.SetActiveRecursively(false);
				_Global.ShowLoading(true);

				// Scene names use the same zero padding as level ids: 7 loads "L07" and 12 loads
				// "L12".
				if (nCountLevel < 10)
					Application.LoadLevel("L0" + nCountLevel);
				else
					Application.LoadLevel("L" + nCountLevel);
			}
			else
			{
				if (babbleCount > 1)
				{
					SoundManger.StopSound();
					SoundManger.PlaySound(SoundManger.AC_BABBLE);
				}
				else
				{
					SoundManger.StopSound();
					SoundManger.PlaySound(SoundManger.AC_UPSET);
				}
					
				babbleCount ++;
			}
		}
		
		// Back returns to the main screen. It never matches the level prefix above, so only this
		// branch runs for it.
		if (b.name == "butBack") 
		{
			SoundManger.PlaySound(SoundManger.AC_BUB);
			showMainMenu();
		}
		
		// Save
		_Global.levelPositionX = scrollLevel.scrollValue;
		_Global.ppSaveSettings();
	}

	/// <summary>
	/// Shows the main camera and world and hides level select. It then lays out the optional
	/// buttons left to right from x 260 in steps of 100: with both enabled, Heyzap sits at 260 and
	/// EveryPlay at 360. The GameCenter button stays hidden.
	/// </summary>
	void showMainMenu()
	{
		bMain = true;
		_Global.ShowLoading(false);
		fs.FadeIn();
		
		camMain.gameObject.SetActiveRecursively(true);	
		
		// Email is hidden on web builds.
		if (SetDevice.bWeb)		
			GameObject.Find("/_CamMain/butEmail").SetActiveRecursively(false);
			
		camLevel.gameObject.SetActiveRecursively(false);	
		goWorld.SetActiveRecursively(true);
		
		butGameCenter.gameObject.SetActiveRecursively(false);
		butHeyzap.gameObject.SetActiveRecursively(false);
		butEveryPlay.gameObject.SetActiveRecursively(false);		
		
		int nPosX = 260;
		
		if (SetDevice.bHeyzap)
		{
			butHeyzap.gameObject.SetActiveRecursively(true);
			butHeyzap.transform.localPosition = new Vector3(nPosX, 60, 1);							
			nPosX += 100;
		}
		
		if (SetDevice.bEveryPlay)
		{
			butEveryPlay.gameObject.SetActiveRecursively(true);
			butEveryPlay.transform.localPosition = new Vector3(nPosX, 60, 1);							
			nPosX += 100;
		}						
	}	

	/// <summary>
	/// Hides the main camera and world, refreshes the star-cash text, then runs the review prompt
	/// check.
	/// </summary>
	void showLevelMenu()
	{
		bMain = false;
		_Global.ShowLoading(false);
		fs.FadeIn();		
		
		camMain.gameObject.SetActiveRecursively(false);		
		camLevel.gameObject.SetActiveRecursively(true);	
		goWorld.SetActiveRecursively(false);

		IAP.UpdateStarCash(tmStarCash);
		RateMeCheck();
	}
	
	/// <summary>
	/// Hides both menus and the world, leaving only the fade.
	/// </summary>
	void showShopMenu()
	{
		fs.FadeIn();
		camMain.gameObject.SetActiveRecursively(false);
		camLevel.gameObject.SetActiveRecursively(false);	
		goWorld.SetActiveRecursively(false);		
	}

	void RateMeCheck() 
	{
		EtceteraAndroid.askForReview(2, 1, 1, "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", SetDevice.bAmazon);		
	}
	
	/// <summary>
	/// The _Global flags keep the music, managers and loading camera from being created again when
	/// this scene is reloaded.
	/// </summary>
	void Awake()
	{
		Lang.init();
		
		if (_Global.bMusicPlay == false)
		{
			musicInGame = Instantiate(Resources.Load("pfMusicInGame")) as GameObject;
			musicInGame.name = "pfMusicInGame";
			_Global.bMusicPlay = true;
			
			// Saved settings are the strings "True"/"False"; a missing key defaults to "True". The
			// stop is wrapped so a missing AudioSource does not abort Awake.
			if (PlayerPrefs.GetString("music", "True") == "False")
			{
				try
				{
					GameObject.Find("pfMusicInGame").GetComponent<AudioSource>().Stop();
				} 
				catch {}
			}
			
			if (PlayerPrefs.GetString("sound", "True") == "False")
				SoundManger.bPlaySound = false;					

			if (_Global.bGameCenter)
			{
				GCManager = Instantiate(Resources.Load("_GameCenterManager")) as GameObject;
				GCManager.name = "_GameCenterManager";
			}

			if (_Global.bFlurry)
			{
				flurryManager = Instantiate(Resources.Load("_FlurryManagerDroid")) as GameObject;
				flurryManager.name = "_FlurryManager";
				
				Log.init();
			}
		}
		
		if (_Global.bLoadingScreen == false)
		{
			camLoading = Instantiate(Resources.Load("_CamLoading")) as GameObject;
			camLoading.name = "_CamLoading";			
			// The loading camera is parked far off-screen until _Global.ShowLoading uses it.
			camLoading.transform.position = new Vector3(0, 9999, 50);

			tk2dTextMesh tm =  GameObject.Find("_CamLoading/AnchorShop/tmLoading").GetComponent<tk2dTextMesh>();
			Lang.setText(tm, Lang.TXT.LOADING);
				
			_Global.camLoading = camLoading;
			_Global.bLoadingScreen = true;
		}
		
		DontDestroyOnLoad(camLoading);
		DontDestroyOnLoad(musicInGame);				
		DontDestroyOnLoad(GCManager);
		DontDestroyOnLoad(flurryManager);		
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// A debug overlay drawn only when bDebug is set. Its buttons toggle _Global flags, and Reset
	/// Game clears every PlayerPrefs key, including saved progress.
	/// </summary>
	void OnGUI()
	{
		if (bDebug)
		{
			GUI.TextField(new Rect(0, 0, 200, 20), "v 0.1.17-2", 25);
			
			if (GUI.Button(new Rect(0, 0, 100, 100 ), "No Star"))
				_Global.bNoStars = !_Global.bNoStars;
			
			if (GUI.Button(new Rect(100, 0, 100, 100 ), "Particles"))
				_Global.bNoParticles = !_Global.bNoParticles;
			
			if (GUI.Button(new Rect(200, 0, 100, 100 ), "3D Star"))
				_Global.b3DStar = !_Global.b3DStar;
			
			if (GUI.Button(new Rect(300, 0, 100, 100 ), "Reset Game"))
				PlayerPrefs.DeleteAll();
			
			if (GUI.Button(new Rect(400, 0, 100, 100 ), "UnlockLevels"))
				_Global.bUnlockAllLevels = true;
			
		}
	}
}
