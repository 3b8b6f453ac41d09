/*
 * Runs one level scene of a Unity game, from setup through play to the end-of-level tally. At
 * start it builds the HUD, power-up, level-end, shop and "more stars" overlay cameras from
 * resources, finds their buttons by path and routes them to three press handlers, loads this
 * level's goals and stored bests, and spawns the player. Update then drives a state machine: the
 * power-up screen, play with a following and zooming camera, pause, free panning, and a fade into
 * either a reload after death or the score screen with its screenshot and social buttons.
 * FingerGestures drags become aim angle and strength for the player, or camera pans. Bests, totals
 * and per-level scores persist through EncryptedPlayerPrefs, and power-ups draw on a temporary IAP
 * star balance that is committed when play begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// Expects the scene to provide the Camera assigned to cam, an "asBlob" spawn marker and a
/// "_GUIFPS" object. init looks each of these up and uses it with no null check.
/// </summary>
public class _Main : MonoBehaviour
{
    /// <summary>
    /// Screen states read by Update, the drag handlers and the Escape key. States that Update has
    /// no per-frame work for either wait for a button press or are set just before a scene load.
    /// </summary>
    enum MainState
    {
        STATE_INIT,
        STATE_MAIN_MENU,
        STATE_LEVEL_SELECT,
        STATE_SHOP,

        STATE_GAME_PLAYING,
        STATE_PAUSED,
        STATE_POWER_UP,
        STATE_LOOK_AROUND,

        STATE_FADEOUT,
        STATE_FADEOUT_END,
        STATE_FADEOUT_END_LEVEL,
        STATE_SCREEN_GRAB,
        STATE_SCREEN_GRAB_END,
        STATE_FACEBOOK,
        STATE_TWITTER,
        STATE_GC_ACHIEVEMENTS,
        STATE_GC_LEADERBOARD
    }

    /// <summary>
    /// Filled by initPlayer, which creates exactly one entry.
    /// </summary>
    Player[] players;

    /// <summary>
    /// Player whose stats, drags, death or exit flags and camera follow this class uses. In non-web
    /// builds the right-arrow key can switch it to another entry of players.
    /// </summary>
    Player curPlayer;

    public Camera cam;
    public GameObject bg;
    GameObject txtFPS;
    tk2dTextMesh tmStars;
    tk2dTextMesh tmJumps;
    tk2dTextMesh tmTime;

    tk2dTextMesh txtStarsBadge;
    tk2dTextMesh txtStars;
    tk2dTextMesh txtStarsBest;
    tk2dTextMesh txtStarsScore;

    tk2dTextMesh txtTimeBadge;
    tk2dTextMesh txtTime;
    tk2dTextMesh txtTimeBest;
    tk2dTextMesh txtTimeScore;

    tk2dTextMesh txtJumpsBadge;
    tk2dTextMesh txtJumps;
    tk2dTextMesh txtJumpsBest;
    tk2dTextMesh txtJumpsScore;

    tk2dTextMesh txtLevelScore;
    tk2dTextMesh txtOldScore;
    tk2dTextMesh txtTotalScore;

    tk2dTextMesh txtIAP;

    tk2dButton butPause;
    tk2dButton butPanResume;

    GameObject holderStats;

    public string heyzapLeadCode;

    /// <summary>
    /// Defaults kept only when no row of levelData matches the scene name. A goalTime of 0 also
    /// stops UpdateStats from advancing playTime.
    /// </summary>
    public int goalStars = 99;
    public int goalJump = 99;
    public float goalTime = 99;

    /// <summary>
    /// Loaded by ppLoadLevel. A value of 999999 for jumps or time means no finished run is stored
    /// yet; the badge texts and curBestScore test for it. A star best of 0 hides the star best line
    /// in the same way.
    /// </summary>
    int bestStars = 0;
    int bestJump = 999999;

    /// <summary>
    /// Seconds of the current run, recomputed each play frame by UpdateStats as time since level
    /// load minus StartTime.
    /// </summary>
    float playTime;
    float bestTime = 999999;

    GameObject menuHud;
    GameObject menuPause;

    GameObject levelBounds;

    /// <summary>
    /// Pan limits for CamLook. init takes them from the positions of all scene objects and scales
    /// them by _Global.PanBorder. Because the fields start at 0, the range always contains the
    /// origin.
    /// </summary>
    float minX;
    float minY;
    float maxX;
    float maxY;

    FadeScreen fs;
    GameObject camHud;
    GameObject camLevelEnd;
    GameObject camPowerUp;
    GameObject camShop;
    GameObject camMoreStars;
    tk2dTextMesh tmStarPowerUp;
    tk2dTextMesh tmStarLevelEnd;
    tk2dTextMesh tmStarShop;

    GameObject goWorld;

    _GameCenterManager GCManager;

    string strCurLevel;

    /// <summary>
    /// Copied from _Global when the component is created, so later changes to the globals do not
    /// reach this scene's camera.
    /// </summary>
    float CAM_MOVE_SPEED = _Global.CAM_MOVE_SPEED;
    float CAM_YOFFSET = _Global.CAM_YOFFSET;

    /// <summary>
    /// Lifetime totals across all runs. ppLoadLevel reads them and ppSaveLevel adds this run's
    /// time, jumps and stars.
    /// </summary>
    float totalJumps = 0;
    float totalTime = 0;
    float totalStars = 0;

    /// <summary>
    /// Level number parsed from the scene name in init. It builds the next scene name in
    /// LoadLevel(int) and the "&lt;n&gt;_score" save key.
    /// </summary>
    int curLevel = 1;

    /// <summary>
    /// Comma-separated rows holding the scene name, star goal, jump goal, time goal and leaderboard
    /// code, in the order init reads them.
    /// </summary>
    string[] levelData = _LevelData.levelData;

    /// <summary>
    /// Starting value only; init sets the state on both of its paths.
    /// </summary>
    MainState curState = MainState.STATE_POWER_UP;

    tk2dTextMesh[] txtTutorial;

    float savedTimeScale;
    /// <summary>
    /// Time scale that ResumeGame restores. PauseGame stores the live scale here before setting it
    /// to 0, so the two calls are meant to pair.
    /// </summary>
    float curTimeScale;

    AudioSource musicInGame;
    tk2dButton butMusic;
    tk2dButton butSound;
    tk2dButton butMusicOff;
    tk2dButton butSoundOff;

    bool bMusic = true;
    bool bSound = true;
    /// <summary>
    /// Increased on each pause in the credits scene and in scene "L01". ButPressMenus reads it when
    /// leaving for the menu: above 10 in credits it unlocks all levels, above 4 in L01 it turns on
    /// valentine mode.
    /// </summary>
    private int cheatCount;

    /// <summary>
    /// Index of the player the next right-arrow press selects; it wraps back to 0 after the last
    /// entry.
    /// </summary>
    int pi = 0;
    bool bInit = false;

    /// <summary>
    /// Time.time when the screenshot was requested. STATE_SCREEN_GRAB_END waits 0.6 seconds past it
    /// before showing the end buttons.
    /// </summary>
    float stopTime = 0;

    GameObject butFB;
    GameObject butTwitter;
    GameObject butGameCenter;
    GameObject butHeyzap;
    GameObject butEveryPlay;
    GameObject butsNext;
    GameObject goEOLBlob;

    /// <summary>
    /// Set to 1 before a Facebook post and 2 before a Twitter post in ButPressMenus.
    /// </summary>
    int iSocial = 0;

    /// <summary>
    /// Final tallied total as text, filled when the score tick ends and passed to the social posts
    /// and the level leaderboard.
    /// </summary>
    string finalScore = string.Empty;

    /// <summary>
    /// Counters for the level-end screen, both advanced by Update in STATE_FADEOUT_END_LEVEL:
    /// stTotal counts the level score up from zero, and stStars moves the star balance from its old
    /// value to the old value plus stars collected.
    /// </summary>
    ScoreTick stTotal;
    ScoreTick stStars;

    /// <summary>
    /// Set when this run's level score beats the stored one. It changes the total label to "New
    /// Best Score" and lights the total-score fireworks once the tally ends, and is cleared at that
    /// point.
    /// </summary>
    bool bNewScore = false;

    /// <summary>
    /// Analytics sessions are restarted when the app regains focus and ended on pause or quit.
    /// </summary>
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
    }

    /// <summary>
    /// Runs after Awake. Ads and device setup come before init, and the loading overlay is hidden
    /// only once init and the sound manager are ready.
    /// </summary>
    void Start()
    {
        // -1 is Unity's SleepTimeout.NeverSleep value, so the screen does not dim during play.
        Screen.sleepTimeout = -1;
        RenderSettings.ambientLight = new Color(0.52f, 0.52f, 0.52f);

        SetDevice.setDevice();

        _ShowAdds.ShowAddsPreGame();
        
        init();
        SoundManger.init();
        _Global.ShowLoading(false);
    }

    /// <summary>
    /// Sets the frame-rate cap in Awake, so it is already in place before Start runs init.
    /// </summary>
    void Awake() {
        Application.targetFrameRate = _Global.FPS;
    }

    /// <summary>
    /// Level time at which the timed run began. It is set when play starts, or when pan mode is
    /// left via butPanResume, so time spent on the power-up screen or panning is not counted.
    /// </summary>
    float StartTime;

    bool bSurvival = false;
    /// <summary>
    /// True only for scene "L888". The credits scene skips the power-up screen, tutorials, saving
    /// and the score screen, and returns to the menu on exit.
    /// </summary>
    bool bCredits = false;

    /// <summary>
    /// Camera z limits and their per-second approach speeds. Update moves cz down toward maxZoomOut
    /// while the player is airborne or charging, and up toward maxZoomIn while resting.
    /// </summary>
    int maxZoomOut = _Global.maxZoomOut;
    int maxZoomIn = _Global.maxZoomIn;
    int maxZoomOutSpeed = _Global.maxZoomOutSpeed;
    int maxZoomInSpeed = _Global.maxZoomInSpeed;

    /// <summary>
    /// Camera target. cz is the camera z that the zoom logic changes; cx and cy are rewritten each
    /// play frame.
    /// </summary>
    float cx = 0, cy = 0, cz = 0;

    /// <summary>
    /// Holds its last value for player states the zoom switch in Update does not list.
    /// </summary>
    bool bZoom = false;

    /// <summary>
    /// Set by a play-state drag on finger 0 and cleared at its end. It keeps other fingers, or a
    /// second drag, from starting another aim.
    /// </summary>
    bool bDrag = false;
    /// <summary>
    /// Selects the mirrored mapping in OnDragMove, where the sign passed to DragMove is reversed
    /// and a finger above the start gives angle 0.
    /// </summary>
    bool bDragOpp = false;

    /// <summary>
    /// Start point of the aiming drag, plus a running point built from move deltas. (0,0) in
    /// dragX/dragY marks the running point as unset; both drag begin and drag end reset it.
    /// </summary>
    Vector2 dragStart;
    float dragX, dragY;

    /// <summary>
    /// Coasting speed and direction of the free camera. CamLook state 2 records them and state 3
    /// decays the speed toward zero.
    /// </summary>
    float dCamX;
    float dCamY;
    int dirCamX;
    int dirCamY;

    /// <summary>
    /// Builds the whole scene once. The order matters because GameObject.Find only returns active
    /// objects: every path lookup into the overlay cameras happens before they are deactivated
    /// further down.
    /// </summary>
    void init()
    {
        bg = GameObject.Find("BG_Sphere");

        // The fader is created first and its fade-in started, so the scene appears from black
        // while the rest is built.
        GameObject fader = (GameObject)Instantiate(Resources.Load("pfFader") as GameObject);
        fs = fader.GetComponent<FadeScreen>();
        fs.setFade(_Global.FADE_SPEED);
        fs.FadeIn();

        // Bests are loaded under the real scene name before the credits rename below, so the
        // credits scene "L888" keeps its own keys.
        strCurLevel = Application.loadedLevelName;
        ppLoadLevel(strCurLevel);
        _Global.ppLoadSettings();

        // The credits scene borrows level 1's row from levelData by searching for "L01".
        if (strCurLevel == "L888")
        {
            bCredits = true;
            curLevel = 0;
            strCurLevel = "L01";
        }
        else
            bCredits = false;

        // Linear search that stops at the first matching row; with no match the public defaults
        // stay. Convert.ToInt16 means the time goal is a whole number of seconds.
        foreach (string strData in levelData)
        {
            string[] strDataSplit = strData.Split(',');
            if (strCurLevel == strDataSplit[0].Trim())
            {
                goalStars = Convert.ToInt16(strDataSplit[1].Trim());
                goalJump = Convert.ToInt16(strDataSplit[2].Trim());
                goalTime = Convert.ToInt16(strDataSplit[3].Trim());
                heyzapLeadCode = strDataSplit[4].Trim();
                break;
            }
        }

        // Scene name to number: "L07" becomes "7", then 7; "L12" loses only the "L" and becomes
        // 12. In credits the search name "L01" gives 1, which replaces the 0 set above. A name
        // that still holds non-digits makes the conversion throw, and curLevel becomes 0.
        strCurLevel = strCurLevel.Replace("L0", string.Empty);
        strCurLevel = strCurLevel.Replace("L", string.Empty);

        try
        {
            curLevel = Convert.ToInt16(strCurLevel);
        }
        catch
        {
            curLevel = 0;
        }

        // Restores the real scene name. Saving, logging, restart and the L01 pause counter all use
        // this value.
        strCurLevel = Application.loadedLevelName;

        // Play runs at 0.88 speed. curTimeScale records this value for ResumeGame, because the
        // power-up screen later hands control back through ResumeGame.
        Time.timeScale = 0.88f;
        curTimeScale = Time.timeScale;

        // These are static events. OnDestroy removes the handlers so a later scene does not call
        // into this destroyed component.
        FingerGestures.OnFingerDragBegin += OnDragBegin;
        FingerGestures.OnFingerDragMove += OnDragMove;
        FingerGestures.OnFingerDragEnd += OnDragEnd;

        // Starts the zoom halfway between the limits, using integer division; for example, in 10
        // and out 4 give 10 - 6/2 = 7.
        cz = maxZoomIn - (maxZoomIn - maxZoomOut) / 2;

        if (bSurvival)
        {
            GameObject baddie = (GameObject)Instantiate(Resources.Load("pfBaddieFollow") as GameObject);
            Baddie b = baddie.GetComponent<Baddie>();
            b.setBaddie(curPlayer.gameObject, 0.2f, 20, 120);
        }

        // Replacement 3D stars are parented under _World when it exists.
        goWorld = GameObject.Find("_World");

        GameObject goStar;

        // One template, a heart or a star, spinning or not, is instantiated here and cloned for
        // each star, then destroyed after the scan.
        if (_Global.bValentine)
        {
            if (_Global.bNoStarRotation)
                goStar = (GameObject)Instantiate(Resources.Load("pf3DHeartNoSpin") as GameObject);
            else
                goStar = (GameObject)Instantiate(Resources.Load("pf3DHeart") as GameObject);
        }
        else
        {
            if (_Global.bNoStarRotation)
                goStar = (GameObject)Instantiate(Resources.Load("pf3DStarNoSpin") as GameObject);
            else
                goStar = (GameObject)Instantiate(Resources.Load("pf3DStar") as GameObject);
        }

        /* find min,max */
        int starCount = 0;
        
        // A single pass over every GameObject widens the pan bounds and handles stars. The player
        // and the overlay cameras are created after this pass, so they do not affect the bounds.
        GameObject[] lgo = (GameObject[])FindObjectsOfType(typeof(GameObject));

        string grid = string.Empty;

	    foreach (GameObject go in lgo) {

            if (go.transform.position.x > maxX)
                maxX = go.transform.position.x;

            if (go.transform.position.y > maxY)
                maxY = go.transform.position.y;

            if (go.transform.position.x < minX)
                minX = go.transform.position.x;

            if (go.transform.position.y < minY)
                minY = go.transform.position.y;

            string str = "[" + go.transform.position.x + "," + go.transform.position.y + "," + go.transform.position.z + "]";

            if (grid.Contains(str))
            {
            }
            else
            {
                grid += str;
            }

            // Each object named "pfStar" is counted, whether it is kept, removed or swapped. A
            // swap copies the position and keeps the name "pfStar" on the clone.
            if (go.name == "pfStar")
            {
                // With bNoStars the original is destroyed, and the 3D branch below is skipped by
                // its own condition.
                if (_Global.bNoStars)
                {
                    Destroy(go);
                }

                if ((_Global.b3DStar)&&(!_Global.bNoStars))
                {
                    GameObject tmp = Instantiate(goStar) as GameObject;
                    tmp.transform.position = go.transform.position;
                    tmp.name = "pfStar";

                    if (goWorld != null)
                    {
                        tmp.transform.parent = goWorld.transform;
                    }

                    Destroy(go);
                }
                starCount++;
            }
	    }

        Debug.Log("starCount " + starCount);

        Destroy(goStar);

        // Widens the bounds by _Global.PanBorder; for example, a factor of 1.2 turns a maxX of 200
        // into 240.
        minX = minX * _Global.PanBorder;
        minY = minY * _Global.PanBorder;
        maxX = maxX * _Global.PanBorder;
        maxY = maxY * _Global.PanBorder;
        /* end find min, max */

        camHud = (GameObject)Instantiate(Resources.Load("_CamHud") as GameObject);
        // Renaming after Instantiate removes the "(Clone)" suffix Unity adds, so absolute paths
        // such as "/_CamHud/..." resolve. The other overlay cameras are renamed for the same
        // reason.
        camHud.name = "_CamHud";
        // Each overlay camera is parked far from the level, so its UI sits well away from the
        // level geometry.
        camHud.transform.position = new Vector2(9999,9999);

        try
        {
            // The music source is optional. If the object is missing, the exception is swallowed
            // and musicInGame stays null, which the later music code checks for.
            musicInGame = GameObject.Find("pfMusicInGame").GetComponent<AudioSource>();
        }
        catch
        {
        }

        butMusic = GameObject.Find("/_CamHud/PauseMenu/pauseHolder/butMusic").GetComponent<tk2dButton>();
        butSound = GameObject.Find("/_CamHud/PauseMenu/pauseHolder/butSoundfx").GetComponent<tk2dButton>();

        butMusicOff = GameObject.Find("/_CamHud/PauseMenu/pauseHolder/butMusicOff").GetComponent<tk2dButton>();
        butSoundOff = GameObject.Find("/_CamHud/PauseMenu/pauseHolder/butSoundfxOff").GetComponent<tk2dButton>();

        // Both "on" buttons start visible. UpdateMusic and UpdateSound later swap only the
        // renderers, so all four objects stay active and clickable.
        butMusic.gameObject.active = true;
        butMusicOff.gameObject.active = false;

        butSound.gameObject.active = true;
        butSoundOff.gameObject.active = false;

        // The preferences hold bool text, "True" or "False", written by ButPressMenus. A missing
        // key counts as on.
        if (PlayerPrefs.GetString("music", "True") == "False")
        {
            if (musicInGame != null)
                musicInGame.Stop();

            bMusic = false;
            UpdateMusic();
        }

        if (PlayerPrefs.GetString("sound", "True") == "False")
        {
            SoundManger.bPlaySound = false;
            bSound = false;
            UpdateSound();
        }

        butPause = GameObject.Find("/_CamHud/HudMenu/hudHolder/butPause").GetComponent<tk2dButton>();
        butPanResume = GameObject.Find("/_CamHud/HudMenu/hudHolder/butPanResume").GetComponent<tk2dButton>();

        holderStats = GameObject.Find("/_CamHud/HudMenu/holderStats");

        // Overlay cameras for the end screen, power-ups, "more stars" and the shop are all built
        // now and hidden at the end of init.
        camLevelEnd = (GameObject)Instantiate(Resources.Load("_CamLevelEnd") as GameObject);
        camLevelEnd.name = "_CamLevelEnd";
        camLevelEnd.transform.position = new Vector2(0, 9999);

        camPowerUp = (GameObject)Instantiate(Resources.Load("_CamPowerUp") as GameObject);
        camPowerUp.name = "_CamPowerUp";
        camPowerUp.transform.position = new Vector2(0, 9999);

        camMoreStars = (GameObject)Instantiate(Resources.Load("_CamMoreStars") as GameObject);
        camMoreStars.name = "_CamMoreStars";
        camMoreStars.transform.position = new Vector2(0, 9999);

        camShop = (GameObject)Instantiate(Resources.Load("_CamShop") as GameObject);
        camShop.name = "_CamShop";
        camShop.transform.position = new Vector2(0, 9999);

        // Power-up badge text. With goalTime 30 and bestTime 25.5 it reads "Goal: 30:00" then
        // "Best: 25:50". The best line is left out while the 999999 sentinel is stored.
        tk2dTextMesh PUtmp = GameObject.Find("/_CamPowerUp/badgeHolder/badgeTime/txtTimeBadge").GetComponent<tk2dTextMesh>();
        PUtmp.text = "Goal: " + goalTime + ":00" + (bestTime == 999999 ? string.Empty : "\nBest: " + bestTime.ToString("f2").Replace('.',':'));
        PUtmp.Commit();
        PUtmp = GameObject.Find("/_CamPowerUp/badgeHolder/badgeJumps/txtJumpsBadge").GetComponent<tk2dTextMesh>();
        PUtmp.text = "Goal: " + goalJump + (bestJump == 999999 ? string.Empty : "\nBest: " + bestJump);
        PUtmp.Commit();
        PUtmp = GameObject.Find("/_CamPowerUp/badgeHolder/badgeStars/txtStarsBadge").GetComponent<tk2dTextMesh>();
        PUtmp.text = "Goal: " + goalStars + (bestStars == 0 ? string.Empty : "\nBest: " + bestStars);
        PUtmp.Commit();

        // A badge's grey cover is hidden when the stored best already meets the goal: time and
        // jumps must be at or under it, stars at or over it.
        if (bestTime <= goalTime)
            GameObject.Find("/_CamPowerUp/badgeHolder/badgeTime/badgeTime_grey").GetComponent<tk2dSprite>().renderer.enabled = false;

        if (bestJump <= goalJump)
            GameObject.Find("/_CamPowerUp/badgeHolder/badgeJumps/badgeJumps_grey").GetComponent<tk2dSprite>().renderer.enabled = false;

        if (bestStars >= goalStars)
            GameObject.Find("/_CamPowerUp/badgeHolder/badgeStars/badgeStars_grey").GetComponent<tk2dSprite>().renderer.enabled = false;

        // The order of these calls fixes each button's position in lButIAP. ButPressIAP shows the
        // tick on the button at position i according to biap[i].
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapGuide").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapSuperGuide").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapMagnet").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapSuperMagnet").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapSticky").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapInvincible").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/IAPHolder/butiapPan").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/butShop").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/butPowerUpPlay").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamPowerUp/butPowerUpBack").GetComponent<tk2dButton>());

        butFB = GameObject.Find("/_CamLevelEnd/Social/butFB");
        butTwitter = GameObject.Find("/_CamLevelEnd/Social/butTwitter");
        butGameCenter = GameObject.Find("/_CamLevelEnd/Social/butGameCenter");
        butHeyzap = GameObject.Find("/_CamLevelEnd/Next/butHeyzap");
        butEveryPlay = GameObject.Find("/_CamLevelEnd/Next/butEveryPlay");
        butsNext = GameObject.Find("/_CamLevelEnd/Next");
        goEOLBlob = GameObject.Find("/_CamLevelEnd/Social/pfBlob");

        // Level-end flames stay hidden until a run or a stored best meets the goal.
        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/fire").renderer.enabled = false;
        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/fire").renderer.enabled = false;
        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/fire").renderer.enabled = false;

        AddToList(lButIAP, GameObject.Find("/_CamMoreStars/AnchorShop/butBackMoreStars").GetComponent<tk2dButton>());
        AddToList(lButIAP, GameObject.Find("/_CamMoreStars/AnchorShop/butShopMoreStars").GetComponent<tk2dButton>());

        txtIAP = GameObject.Find("/_CamPowerUp/IAPHolder/tmIAP").GetComponent<tk2dTextMesh>();

        // Every collected button goes to ButPressIAP, including Back, Play, Shop and the two "more
        // stars" buttons; the handler tells them apart by object name.
        foreach (tk2dButton tmp in lButIAP)
        {
            tmp.ButtonPressedEvent += ButPressIAP;
        }

        // Hides every tick on the power-up buttons, so the screen starts with nothing selected,
        // matching the all-false biap.
        UnTick();

        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapGuide/tm").GetComponent<tk2dTextMesh>(), IAP.iapGuide);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapSuperGuide/tm").GetComponent<tk2dTextMesh>(), IAP.iapSuperGuide);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapMagnet/tm").GetComponent<tk2dTextMesh>(), IAP.iapMagnet);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapSuperMagnet/tm").GetComponent<tk2dTextMesh>(), IAP.iapSuperMagnet);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapSticky/tm").GetComponent<tk2dTextMesh>(), IAP.iapSticky);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapInvincible/tm").GetComponent<tk2dTextMesh>(), IAP.iapInvincible);
        IAP.UpdateIAPPrice(GameObject.Find("/_CamPowerUp/IAPHolder/butiapPan/tm").GetComponent<tk2dTextMesh>(), IAP.iapPan);

        // Both the power-up and level-end headers show the parsed number, so the credits scene and
        // any unparsed name show their resulting value (1 or 0).
        tk2dTextMesh lvl = GameObject.Find("/_CamPowerUp/badgeHolder/tmLevel").GetComponent<tk2dTextMesh>();
        lvl.text = "Level " + curLevel;
        lvl.Commit();

        lvl = GameObject.Find("/_CamLevelEnd/badgeHolder/tmLevel").GetComponent<tk2dTextMesh>();
        lvl.text = "Level " + curLevel;
        lvl.Commit();

        tmStarPowerUp = GameObject.Find("/_CamPowerUp/AnchorStar/tmStars").GetComponent<tk2dTextMesh>();
        tmStarLevelEnd = GameObject.Find("/_CamLevelEnd/AnchorStar/tmStars").GetComponent<tk2dTextMesh>();
        tmStarShop = GameObject.Find("/_CamShop/AnchorStar/tmStars").GetComponent<tk2dTextMesh>();

        // Star-pack indexes 0 to 4 line up with butStar1 to butStar5 and with the BuyStars calls
        // in ButPressShop.
        IAP.UpdateStarPrice(GameObject.Find("/_CamShop/starHolder/butStar1/tmStars").GetComponent<tk2dTextMesh>(), GameObject.Find("/_CamShop/starHolder/butStar1/tmCost").GetComponent<tk2dTextMesh>(), 0);
        IAP.UpdateStarPrice(GameObject.Find("/_CamShop/starHolder/butStar2/tmStars").GetComponent<tk2dTextMesh>(), GameObject.Find("/_CamShop/starHolder/butStar2/tmCost").GetComponent<tk2dTextMesh>(), 1);
        IAP.UpdateStarPrice(GameObject.Find("/_CamShop/starHolder/butStar3/tmStars").GetComponent<tk2dTextMesh>(), GameObject.Find("/_CamShop/starHolder/butStar3/tmCost").GetComponent<tk2dTextMesh>(), 2);
        IAP.UpdateStarPrice(GameObject.Find("/_CamShop/starHolder/butStar4/tmStars").GetComponent<tk2dTextMesh>(), GameObject.Find("/_CamShop/starHolder/butStar4/tmCost").GetComponent<tk2dTextMesh>(), 3);
        IAP.UpdateStarPrice(GameObject.Find("/_CamShop/starHolder/butStar5/tmStars").GetComponent<tk2dTextMesh>(), GameObject.Find("/_CamShop/starHolder/butStar5/tmCost").GetComponent<tk2dTextMesh>(), 4);

        IAP.UpdateStarCash(tmStarPowerUp);

        AddToList(lButShop, GameObject.Find("/_CamShop/backHolder/butShopBack").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStarFree").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStar1").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStar2").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStar3").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStar4").GetComponent<tk2dButton>());
        AddToList(lButShop, GameObject.Find("/_CamShop/starHolder/butStar5").GetComponent<tk2dButton>());

        foreach (tk2dButton tmp in lButShop)
        {
            tmp.ButtonPressedEvent += ButPressShop;
        }

        txtFPS = GameObject.Find("_GUIFPS");
        txtFPS.gameObject.transform.position = new Vector2(0.25f, 1.0f);
        txtFPS.active = false;

        tmStars = GameObject.Find("/_CamHud/HudMenu/holderStats/tmStars").GetComponent<tk2dTextMesh>();
        tmJumps = GameObject.Find("/_CamHud/HudMenu/holderStats/tmJumps").GetComponent<tk2dTextMesh>();
        tmTime = GameObject.Find("/_CamHud/HudMenu/holderStats/tmTime").GetComponent<tk2dTextMesh>();

        txtStars = GameObject.Find("/_CamLevelEnd/Stats/txtStars").GetComponent<tk2dTextMesh>();
        txtStarsScore = GameObject.Find("/_CamLevelEnd/Stats/txtStarsScore").GetComponent<tk2dTextMesh>();
        txtStarsBadge = GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/txtStarsBadge").GetComponent<tk2dTextMesh>();
        txtStarsBest = GameObject.Find("/_CamLevelEnd/Stats/txtStarsBest").GetComponent<tk2dTextMesh>();

        txtTime = GameObject.Find("/_CamLevelEnd/Stats/txtTime").GetComponent<tk2dTextMesh>();
        txtTimeScore = GameObject.Find("/_CamLevelEnd/Stats/txtTimeScore").GetComponent<tk2dTextMesh>();
        txtTimeBadge = GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/txtTimeBadge").GetComponent<tk2dTextMesh>();
        txtTimeBest = GameObject.Find("/_CamLevelEnd/Stats/txtTimeBest").GetComponent<tk2dTextMesh>();

        txtJumps = GameObject.Find("/_CamLevelEnd/Stats/txtJumps").GetComponent<tk2dTextMesh>();
        txtJumpsScore = GameObject.Find("/_CamLevelEnd/Stats/txtJumpsScore").GetComponent<tk2dTextMesh>();
        txtJumpsBadge = GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/txtJumpsBadge").GetComponent<tk2dTextMesh>();
        txtJumpsBest = GameObject.Find("/_CamLevelEnd/Stats/txtJumpsBest").GetComponent<tk2dTextMesh>();

        txtLevelScore = GameObject.Find("/_CamLevelEnd/Stats/txtLevelScore").GetComponent<tk2dTextMesh>();
        txtOldScore = GameObject.Find("/_CamLevelEnd/Stats/txtOldScore").GetComponent<tk2dTextMesh>();
        txtTotalScore = GameObject.Find("/_CamLevelEnd/Stats/txtTotalScore").GetComponent<tk2dTextMesh>();

        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/pfFireworks").renderer.enabled = false;
        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/pfFireworks").renderer.enabled = false;
        GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/pfFireworks").renderer.enabled = false;
        GameObject.Find("/_CamLevelEnd/Stats/txtTotalScore/pfFireworks").renderer.enabled = false;

        // Every button under the HUD, the pause menu and the level-end camera is routed to
        // ButPressMenus, which switches on the object's name. This has to run while those objects
        // are still active.
        Component[] butAll = GameObject.Find("HudMenu").GetComponentsInChildren(typeof(tk2dButton));
        Component[] butAllPause = GameObject.Find("PauseMenu").GetComponentsInChildren(typeof(tk2dButton));
        Component[] butAllLEnd = GameObject.Find("_CamLevelEnd").GetComponentsInChildren(typeof(tk2dButton));

        foreach (tk2dButton b in butAll)
        {
            b.ButtonPressedEvent += ButPressMenus;
        }

        foreach (tk2dButton b in butAllPause)
        {
            b.ButtonPressedEvent += ButPressMenus;
        }

        foreach (tk2dButton b in butAllLEnd)
        {
            b.ButtonPressedEvent += ButPressMenus;
        }

        menuHud = GameObject.Find("HudMenu");
        menuPause = GameObject.Find("PauseMenu");

        // All overlays are hidden only now, after the last lookup into them. Later code
        // reactivates a camera before looking up anything inside it.
        menuHud.SetActiveRecursively(false);
        menuPause.SetActiveRecursively(false);
        camLevelEnd.SetActiveRecursively(false);
        camPowerUp.SetActiveRecursively(false);
        camMoreStars.SetActiveRecursively(false);
        camShop.SetActiveRecursively(false);

        // iTween loop settings: a full -360 degree turn about z every 2 seconds for wormholes, and
        // every 0.8 seconds for buzz saws.
        Hashtable args2 = new Hashtable();
        args2.Add("z", -360);
        args2.Add("time", 2.0f);
        args2.Add("looptype", "loop");

        Hashtable args3 = new Hashtable();
        args3.Add("z", -360);
        args3.Add("time", 0.8f);
        args3.Add("looptype", "loop");

        UnityEngine.Object[] objArr = FindSceneObjectsOfType(typeof(GameObject));

        foreach (UnityEngine.Object o in objArr)
        {
            if (o.name.StartsWith("pfWormHole"))
            {
                iTween.RotateAdd((GameObject)o, args2);
            }

            if (o.name.StartsWith("pfBuzzSaw"))
            {
                iTween.RotateAdd((GameObject)o, args3);
            }

            // DeadZone objects stay in the scene and keep working; only their renderers are turned
            // off.
            if (o.name.StartsWith("DeadZone"))
            {
                GameObject g = (GameObject)o;
                g.renderer.enabled = false;
            }
        }

        // The player is spawned after the object scan. IAPReset follows because the power-up
        // globals are static and keep their values across scene loads.
        initPlayer();
        IAPReset();

        // IAPReset has just cleared txtIAP, so the instruction text is written after it.
        txtIAP.text = IAP.IAPInstructions;
        txtIAP.Commit();

        if (bg != null)
            bg.transform.position = cam.transform.position;

        // The credits scene goes straight into play. It shows the HUD without stats, applies no
        // purchased power-ups, and starts the timer immediately.
        if (bCredits)
        {
            tk2dTextMesh tmp = GameObject.Find("txtVersion").GetComponent<tk2dTextMesh>();
            tmp.text = "Flubby World\nv " + SetDevice.strVersion + "\n(C) 2012-2013 FenroVia Studios";
            tmp.Commit();

            ResumeGame();

            menuHud.SetActiveRecursively(true);
            menuPause.SetActiveRecursively(false);
            camPowerUp.SetActiveRecursively(false);
            holderStats.SetActiveRecursively(false);
            curState = MainState.STATE_GAME_PLAYING;

            IAPCheck();
            curPlayer.UpdatePowerUp();
            butPanResume.gameObject.active = false;
            butPause.gameObject.active = true;
            curPlayer.bReady = true;

            StartTime = Time.timeSinceLevelLoad;
        }
        else
        {
            // Normal levels wait on the power-up screen with its IAP holder and shop button
            // hidden, until butPowerUpPlay starts play.
            camPowerUp.SetActiveRecursively(true);
            GameObject.Find("/_CamPowerUp/_CamSFX").GetComponent<Camera>().gameObject.SetActiveRecursively(true);
            GameObject.Find("/_CamPowerUp/IAPHolder").SetActiveRecursively(false);
            GameObject.Find("/_CamPowerUp/butShop").SetActiveRecursively(false);
            curState = MainState.STATE_POWER_UP;
        }

        initText();
    }

    /// <summary>
    /// Loads the language data, then localises up to ten tutorial labels found at
    /// "/_World/txtTutorial1" through "/_World/txtTutorial10". The credits scene skips the labels
    /// and leaves txtTutorial null.
    /// </summary>
    void initText()
    {

        Lang.init();

        if (!bCredits)
        {
            txtTutorial = new tk2dTextMesh[10];

            for (int i = 0; i < txtTutorial.Length; i++)
            {
                tk2dTextMesh tmp = null;
                try
                {
                    // A missing object makes GetComponent on a null Find result throw. The catch
                    // leaves that slot null, and the label is skipped.
                    tmp = GameObject.Find("/_World/txtTutorial" + (i + 1)).GetComponent<tk2dTextMesh>() as tk2dTextMesh;
                }
                catch
                {
                }

                if (tmp != null)
                {
                    Lang.Tutorial(tmp, curLevel, i + 1);
                    txtTutorial[i] = tmp;
                }
            }
        }
    }

    /// <summary>
    /// Creates one player at the "asBlob" marker's position and hands it the scene camera.
    /// </summary>
    void initPlayer()
    {
        players = new Player[1];

        // The prefab is instantiated once as a template and then cloned per player. Afterwards the
        // template and the spawn marker are destroyed, so only the clones remain.
        GameObject a = (GameObject)Instantiate(Resources.Load("pfBlob") as GameObject);
        GameObject spawn = GameObject.Find("asBlob");

        for (int i = 0; i < players.Length; i++)
        {
            GameObject go = Instantiate(a) as GameObject;
            players[i] = go.GetComponent<Player>();
            players[i].bAI = false;
            players[i].transform.position = spawn.transform.position;
        }

        curPlayer = players[0];
        curPlayer.bAI = false;
        curPlayer.name = "_Flubber_";

        Destroy(spawn);
        Destroy(a);

        curPlayer.SetCamera(cam);
    }

    /// <summary>
    /// Buttons wired in init; lButIAP also supplies the tick sprites that UnTick and ButPressIAP
    /// redraw.
    /// </summary>
    List<tk2dButton> lButIAP = new List<tk2dButton>();
    List<tk2dButton> lButShop = new List<tk2dButton>();
    /// <summary>
    /// One on or off flag per power-up index, toggled on the power-up screen and applied to the
    /// globals by IAPCheck.
    /// </summary>
    bool[] biap = new bool[8];

    /// <summary>
    /// Returns every power-up global to its default and clears the description text, undoing
    /// anything a previous level applied.
    /// </summary>
    void IAPReset()
    {
        _Global.MAX_ARC = _Global.DEFAULT_MAX_ARC;

        _Global.MagnetSize = 0f;
        _Global.bStick = false;
        _Global.bInvincible = false;
        _Global.bPan = false;

        txtIAP.text = string.Empty;
        txtIAP.Commit();
    }

    /// <summary>
    /// Copies the selected power-ups into _Global before play. When both the plain and super guide
    /// or magnet are set, the later check wins; ButPressIAP keeps each such pair exclusive in any
    /// case.
    /// </summary>
    void IAPCheck()
    {
        if (biap[IAP.iapGuide])
        {
            _Global.MAX_ARC = _Global.IAP_GUIDE;
        }

        if (biap[IAP.iapSuperGuide])
        {
            _Global.MAX_ARC = _Global.IAP_SUPER_GUIDE;
        }

        if (biap[IAP.iapMagnet])
        {
            _Global.MagnetSize = _Global.IAP_MAGNET;
        }

        if (biap[IAP.iapSuperMagnet])
        {
            _Global.MagnetSize = _Global.IAP_SUPER_MAGNET;
        }

        if (biap[IAP.iapSticky])
        {
            _Global.bStick = true;
        }

        if (biap[IAP.iapInvincible])
        {
            _Global.bInvincible = true;
        }

        // Pan mode: CamLook state 2 with a zero delta moves the camera to its clamped spot at
        // _Global.PanZoom depth and zeroes the coast speed. Setting LOOK_AROUND here overrides the
        // GAME_PLAYING state that butPowerUpPlay sets just before calling this method.
        if (biap[IAP.iapPan])
        {
            _Global.bPan = true;
            CamLook(new Vector2(0, 0), 2);
            curState = MainState.STATE_LOOK_AROUND;
        }
    }

    /// <summary>
    /// Freezes scaled time and pauses any Everyplay recording. The live scale is saved first so
    /// ResumeGame can restore it.
    /// </summary>
    private void PauseGame()
    {
        curTimeScale = Time.timeScale;
        Time.timeScale = 0;

        if (SetDevice.bEveryPlay)
            Everyplay.SharedInstance.PauseRecording();
    }

    /// <summary>
    /// Restores the scale saved by PauseGame, which starts as the 0.88 set in init.
    /// </summary>
    private void ResumeGame()
    {
        Time.timeScale = curTimeScale;

        if (SetDevice.bEveryPlay)
            Everyplay.SharedInstance.ResumeRecording();
    }

    /// <summary>
    /// Shows either the music-on or the music-off icon to match bMusic; UpdateSound does the same
    /// for bSound.
    /// </summary>
    void UpdateMusic()
    {
        if (bMusic)
        {
            butMusic.gameObject.renderer.enabled = true;
            butMusicOff.gameObject.renderer.enabled = false;
        }
        else
        {
            butMusic.gameObject.renderer.enabled = false;
            butMusicOff.gameObject.renderer.enabled = true;
        }
    }

    void UpdateSound()
    {
        if (bSound)
        {
            butSound.gameObject.renderer.enabled = true;
            butSoundOff.gameObject.renderer.enabled = false;
        }
        else
        {
            butSound.gameObject.renderer.enabled = false;
            butSoundOff.gameObject.renderer.enabled = true;
        }
    }

    /// <summary>
    /// Handles every HUD, pause and level-end button, switching on the button object's name.
    /// Pressing pause here does the same work as Escape in Update.
    /// </summary>
    void ButPressMenus(tk2dButton b)
    {
        switch (b.name)
        {
            case "butMusic":
            case "butMusicOff":
                // Flips the setting, refreshes the icon, starts or stops the in-game track, and
                // stores the flag as "True" or "False", the same text that init compares against.
                bMusic = !bMusic;
                UpdateMusic();
                if (bMusic && musicInGame != null)
                    musicInGame.Play();
                else if (musicInGame != null)
                    musicInGame.Stop();

                SoundManger.PlaySound(SoundManger.AC_BUB);
                PlayerPrefs.SetString("music", string.Empty + bMusic);
                PlayerPrefs.Save();
                break;
            case "butSoundfx":
            case "butSoundfxOff":
                bSound = !bSound;
                UpdateSound();
                SoundManger.bPlaySound = bSound;
                SoundManger.PlaySound(SoundManger.AC_BUB);
                PlayerPrefs.SetString("sound", string.Empty + bSound);
                PlayerPrefs.Save();
                break;
            case "butLook":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                curState = MainState.STATE_LOOK_AROUND;
                break;
            case "butPowerUp":
                break;
            case "butPause":
                // In the credits scene strCurLevel is "L888", so only the bCredits branch below
                // counts there, and only the L01 branch counts in scene L01.
                Log.logEvent(strCurLevel + " - Pause", false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                menuPause.SetActiveRecursively(true);
                menuHud.SetActiveRecursively(false);
                UpdateMusic();
                UpdateSound();
                curState = MainState.STATE_PAUSED;
                PauseGame();
                if (bCredits)
                {
                    cheatCount++;
                }
                if (strCurLevel == "L01")
                {
                    cheatCount++;
                }
                break;
            // Leaves pan mode. The timer starts from this moment and the player is marked ready,
            // so the time spent panning is not part of the run.
            case "butPanResume":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                menuPause.SetActiveRecursively(false);
                butPanResume.gameObject.active = false;
                butPause.gameObject.active = true;
                holderStats.SetActiveRecursively(true);
                curPlayer.bReady = true;
                curState = MainState.STATE_GAME_PLAYING;
                StartTime = Time.timeSinceLevelLoad;
                break;
            // Credits play never shows the stats, so they are hidden again after the HUD is
            // re-enabled.
            case "butResume":
                Log.logEvent(strCurLevel + " - Resume", false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                menuPause.SetActiveRecursively(false);
                menuHud.SetActiveRecursively(true);
                if (bCredits)
                {
                    holderStats.SetActiveRecursively(false);
                }
                butPanResume.gameObject.active = false;
                curState = MainState.STATE_GAME_PLAYING;
                ResumeGame();
                break;
            // Reloads the scene by its real name. ResumeGame runs first because Time.timeScale is
            // global and would otherwise stay 0 in the reloaded scene.
            case "butRestart":
            case "butLeRestart":
                Log.logEvent(strCurLevel + " - " + b.name, false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                ResumeGame();
                LoadLevel(strCurLevel);
                curState = MainState.STATE_GAME_PLAYING;
                break;
            // In credits the menu opens without level selection, and the pause count can unlock
            // all levels. In L01 it can turn on valentine mode, which init later uses to swap
            // stars for hearts.
            case "butLevel":
            case "butLeLevel":
                Log.logEvent(strCurLevel + " - " + b.name, false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                ResumeGame();
                if (bCredits)
                {
                    _Global.bShowLevelSelection = false;
                    if (cheatCount > 10)
                    {
                        _Global.bUnlockAllLevels = true;
                        Log.logEvent(strCurLevel + " - UnlockLevels", false);
                    }
                }
                else
                {
                    if ((strCurLevel == "L01") && (cheatCount > 4))
                    {
                        Log.logEvent(strCurLevel + " - Valentine", false);
                        _Global.bValentine = true;
                        SoundManger.PlaySound(SoundManger.AC_BABBLE);
                    }
                    _Global.bShowLevelSelection = true;
                }
                LoadLevel("_MainMenu");
                curState = MainState.STATE_LEVEL_SELECT;
                break;
            case "butLeNext":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                // After the last level the player returns to level selection. Otherwise curLevel
                // is increased first, because LoadLevel(int) builds the scene name from curLevel.
                if (curLevel + 1 > _Global.MaxLevels)
                {
                    Log.logEvent(strCurLevel + " - Complete", false);
                    ResumeGame();
                    _Global.bShowLevelSelection = true;
                    LoadLevel("_MainMenu");
                    curState = MainState.STATE_LEVEL_SELECT;
                }
                else
                {
                    Log.logEvent(strCurLevel + " - Next", false);
                    curLevel++;
                    LoadLevel(curLevel);
                    curState = MainState.STATE_GAME_PLAYING;
                }
                break;

            case "butFB":
                Log.logEvent(strCurLevel + " - Facebook", false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                iSocial = 1;
                _SocialNet.FBPost(finalScore, curLevel);
                break;
            case "butTwitter":
                Log.logEvent(strCurLevel + " - Twitter", false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                iSocial = 2;
                _SocialNet.TwitterPost(finalScore, curLevel);
                break;
            // Opens the Heyzap leaderboard named by this level's code from levelData, only when
            // Heyzap is enabled for the device.
            case "butHeyzap":
                if (SetDevice.bHeyzap)
                {
                    Log.logEvent(strCurLevel + " - Heyzap", false);
                    SoundManger.PlaySound(SoundManger.AC_BUB);
                    HeyzapLib.showLeaderboards(heyzapLeadCode);
                }
                break;
            case "butEveryPlay":
                Log.logEvent(strCurLevel + " - EveryPlay", false);
                SoundManger.PlaySound(SoundManger.AC_BUB);
                Everyplay.SharedInstance.PlayLastRecording();
                break;
        }
    }

    /// <summary>
    /// Per-frame state machine. After the state switch, Escape either pauses play or leaves the
    /// power-up screen for the menu.
    /// </summary>
    void Update()
    {
        if (!bInit)
        {
            bInit = true;
        }

        switch (curState)
        {
            case MainState.STATE_POWER_UP:
                break;
            case MainState.STATE_PAUSED:
                break;

            // Free camera: each frame CamLook state 3 lets the last pan drift and slow down, and
            // the background sphere follows at z 0.
            case MainState.STATE_LOOK_AROUND:
                CamLook(new Vector2(0, 0), 3);

                if (bg != null)
                    bg.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 0);

                break;
            case MainState.STATE_GAME_PLAYING:
                // Keyboard controls for movement, zoom, camera mode and player switching, all
                // skipped in web builds.
                if (!SetDevice.bWeb)
                {
                    if (Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        // Selects players[pi] and then advances pi. With the single player
                        // initPlayer makes, this always picks players[0].
                        curPlayer = players[pi];
                        pi++;

                        if (pi > players.Length - 1)
                        {
                            pi = 0;
                        }
                    }

                    if (Input.GetKey(KeyCode.Q))
                    {
                        curState = MainState.STATE_LOOK_AROUND;
                    }

                    if (Input.GetKey(KeyCode.W))
                    {
                        curPlayer.MoveUp();
                    }

                    if (Input.GetKey(KeyCode.S))
                    {
                        curPlayer.MoveDown();
                    }

                    if (Input.GetKey(KeyCode.A))
                    {
                        curPlayer.MoveLeft();
                    }

                    if (Input.GetKey(KeyCode.D))
                    {
                        curPlayer.MoveRight();
                    }

                    if (Input.GetKey(KeyCode.Z))
                    {
                        cz -= 10;
                    }

                    if (Input.GetKey(KeyCode.X))
                    {
                        cz += 10;
                    }

                    if (Input.GetKey(KeyCode.Alpha1))
                    {
                        cam.orthographic = true;
                        cam.orthographicSize = 50;
                    }

                    if (Input.GetKey(KeyCode.Alpha2))
                    {
                        cam.orthographic = false;
                    }
                }

                // Stats are updated before the death or exit check, so the last frame's time and
                // counts are the ones shown and saved.
                UpdateStats();

                // Hides the HUD and starts a faster fade-out. STATE_FADEOUT decides what follows
                // once the fader reports it has finished.
                if ((curPlayer.bDead) || (curPlayer.bExit))
                {
                    camHud.SetActiveRecursively(false);
                    curState = MainState.STATE_FADEOUT;
                    fs.setFade(0.4f);
                    fs.FadeOut();
                }

                cx = curPlayer.x;
                cy = curPlayer.y;

                // Airborne and charging states pull the camera out, and resting states let it back
                // in. Any state not listed keeps the previous bZoom.
                switch (curPlayer.curState)
                {
                    case Player.PlayerState.STATE_JUMP_CHARGE:
                    case Player.PlayerState.STATE_JUMP_WALL_CHARGE:
                    case Player.PlayerState.STATE_JUMPING:
                    case Player.PlayerState.STATE_FALLING:
                    case Player.PlayerState.STATE_TELEPORTING:

                        bZoom = true;

                        break;

                    case Player.PlayerState.STATE_BREATH_STAND:
                    case Player.PlayerState.STATE_BREATH_WALL:

                        bZoom = false;
                        break;
                }

                // cz moves toward the limit at a per-second speed and snaps to it once it gets
                // there. For example, with cz at -70, maxZoomOut at -100, a speed of 60 and a
                // frame of 0.02 seconds, cz becomes -71.2.
                if (bZoom)
                {
                    if (cz > maxZoomOut)
                    {
                        cz -= maxZoomOutSpeed * Time.deltaTime;
                    }
                    else
                    {
                        cz = maxZoomOut;
                    }
                }
                else
                {
                    if (cz < maxZoomIn)
                    {
                        cz += maxZoomInSpeed * Time.deltaTime;
                    }
                    else
                    {
                        cz = maxZoomIn;
                    }
                }

                // The MoveTowards step is a fixed distance per frame, not scaled by deltaTime. The
                // y offset is then added to the result, and z is replaced by cz.
                cam.transform.position = Vector3.MoveTowards(cam.transform.position, curPlayer.transform.position, CAM_MOVE_SPEED);

                cx = cam.transform.position.x;
                cy = cam.transform.position.y + CAM_YOFFSET;

                cam.transform.position = new Vector3(cx, cy, cz);

                if (bg != null)
                    bg.transform.position = new Vector3(cx, cy, 0);

                break;
            case MainState.STATE_FADEOUT:

                // Waits for the fade to finish. A death logs its reason and reloads the same
                // scene. An exit in credits returns to the menu; any other exit builds the score
                // screen.
                if (fs.bFinished())
                {
                    curState = MainState.STATE_FADEOUT_END;

                    if (curPlayer.bDead)
                    {
                        Log.logEvent(strCurLevel + " - Dead - " + curPlayer.strDeadReason, false);
                        LoadLevel(strCurLevel);
                    }

                    if (curPlayer.bExit)
                    {
                        if (bCredits)
                        {
                            _Global.bShowLevelSelection = false;
                            _Global.ShowLoading(true);
                            LoadLevel("_MainMenu");
                            curState = MainState.STATE_LEVEL_SELECT;
                        }
                        else
                        {
                            curState = MainState.STATE_FADEOUT_END_LEVEL;
                            fs.setFade(_Global.FADE_SPEED);
                            fs.FadeIn();

                            camHud.SetActiveRecursively(false);
                            // The level-end camera is activated before the "/_CamLevelEnd/..."
                            // lookups below, because Find would not see it while it is inactive.
                            camLevelEnd.SetActiveRecursively(true);

                            goEOLBlob.SetActiveRecursively(false);

                            // A badge is lit when either the stored best or this run meets the
                            // goal. Fireworks further down need this run to be both a new best and
                            // within the goal.
                            if ((bestTime <= goalTime) || (playTime <= goalTime))
                            {
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/badgeTime_grey").renderer.enabled = false;
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/fire").renderer.enabled = true;
                            }

                            if ((bestJump <= goalJump) || (curPlayer.nJumps <= goalJump))
                            {
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/badgeJumps_grey").renderer.enabled = false;
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/fire").renderer.enabled = true;
                            }

                            if ((bestStars >= goalStars) || (curPlayer.nStars >= goalStars))
                            {
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/badgeStars_grey").renderer.enabled = false;
                                GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/fire").renderer.enabled = true;
                            }

                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters.Add("Time", string.Empty + playTime);
                            parameters.Add("Jumps", string.Empty + curPlayer.nJumps);
                            parameters.Add("Stars", string.Empty + curPlayer.nStars);

                            Log.logEventWithParameters(strCurLevel + " EOL", parameters, false);

                            // txtTutorial can hold null slots for labels that were not found. Any
                            // exception while hiding them ends the loop and is ignored.
                            try
                            {
                                for (int i = 0; i < txtTutorial.Length; i++)
                                    txtTutorial[i].renderer.enabled = false;
                            }
                            catch
                            {
                            }

                            // The old score is taken before the bests are updated, so the
                            // comparison below sets this run's possible improvement against the
                            // previous record.
                            float oldScore = curBestScore();
                            string newTimeScore = string.Empty;
                            string newJumpScore = string.Empty;
                            string newStarScore = string.Empty;

                            // Only a strictly better result replaces a best; an equal time, jump
                            // count or star count is not marked "New Best".
                            if (playTime < bestTime)
                            {
                                bestTime = playTime;
                                if (playTime <= goalTime)
                                {
                                    GameObject.Find("/_CamLevelEnd/badgeHolder/badgeTime/pfFireworks").renderer.enabled = true;
                                }
                                txtTime.color = new Color(1.0f, 1.0f, 0.0f);
                                txtTime.gameObject.AddComponent<Wobble>().init(1.1f, 1.1f, 1.1f, 0.3f);
                                newTimeScore = "New Best\n";
                            }

                            if (curPlayer.nJumps < bestJump)
                            {
                                bestJump = curPlayer.nJumps;
                                if (curPlayer.nJumps <= goalJump)
                                {
                                    GameObject.Find("/_CamLevelEnd/badgeHolder/badgeJumps/pfFireworks").renderer.enabled = true;
                                }
                                txtJumps.color = new Color(1.0f, 1.0f, 0.0f);
                                txtJumps.gameObject.AddComponent<Wobble>().init(1.1f, 1.1f, 1.1f, 0.3f);
                                newJumpScore = "New Best\n";
                            }

                            if (curPlayer.nStars > bestStars)
                            {
                                bestStars = curPlayer.nStars;
                                if (curPlayer.nStars >= goalStars)
                                {
                                    GameObject.Find("/_CamLevelEnd/badgeHolder/badgeStars/pfFireworks").renderer.enabled = true;
                                }
                                txtStars.color = new Color(1.0f, 1.0f, 0.0f);
                                txtStars.gameObject.AddComponent<Wobble>().init(1.1f, 1.1f, 1.1f, 0.3f);
                                newStarScore = "New Best\n";
                            }

                            // The time is shown with two decimals and ':' in place of '.', so 25.5
                            // appears as "25:50". Each score column shows the score of the stored
                            // best, not of this run.
                            txtTime.text = newTimeScore + playTime.ToString("f2").Replace('.', ':');
                            txtTime.Commit();
                            txtTimeBadge.text = "Goal: " + goalTime + ":00" + "\nBest: " + bestTime.ToString("f2").Replace('.', ':');
                            txtTimeBadge.Commit();
                            txtTimeBest.text = string.Empty + bestTime.ToString("f2").Replace('.', ':');
                            txtTimeBest.Commit();
                            txtTimeScore.text = string.Empty + ScoreTime(bestTime).ToString("f0");
                            txtTimeScore.Commit();

                            txtJumps.text = newJumpScore + curPlayer.nJumps;
                            txtJumps.Commit();
                            txtJumpsBadge.text = "Goal: " + goalJump + "\nBest: " + bestJump;
                            txtJumpsBadge.Commit();
                            txtJumpsBest.text = string.Empty + bestJump;
                            txtJumpsBest.Commit();
                            txtJumpsScore.text = string.Empty + ScoreJump(bestJump);
                            txtJumpsScore.Commit();

                            txtStars.text = newStarScore + curPlayer.nStars;
                            txtStars.Commit();
                            txtStarsBadge.text = "Goal: " + goalStars + "\nBest: " + bestStars;
                            txtStarsBadge.Commit();
                            txtStarsBest.text = string.Empty + bestStars;
                            txtStarsBest.Commit();
                            txtStarsScore.text = string.Empty + ScoreStar(bestStars);
                            txtStarsScore.Commit();

                            // Built from the bests, which may have just improved, not from this
                            // run alone. For example, goals of 30 seconds and 10 jumps with bests
                            // of 25.5 seconds, 8 jumps and 12 stars give 5500 + 3000 + 12000 =
                            // 20500.
                            float thisScore = ScoreTime(bestTime) + ScoreJump(bestJump) + ScoreStar(bestStars);

                            // Saving runs after the bests are updated, so ppSaveLevel stores the
                            // new values and the new level score. The credits scene never saves.
                            if (!bCredits)
                                ppSaveLevel(strCurLevel);

                            // An old score of 0 means no earlier finished run, and the line is
                            // left blank.
                            if (oldScore != 0)
                                txtOldScore.text = "Best Score : " + oldScore.ToString("f0");
                            else
                                txtOldScore.text = string.Empty;
                            txtOldScore.Commit();

                            if (thisScore > oldScore)
                            {
                                bNewScore = true;
                            }

                            // stStars is created before GainStars, so its range runs from the old
                            // balance to the balance after this run's stars.
                            stTotal = new ScoreTick(0, thisScore, 20000);
                            stStars = new ScoreTick(IAP.starCash, IAP.starCash + curPlayer.nStars, 80);

                            txtLevelScore.text = string.Empty;
                            txtLevelScore.Commit();

                            IAP.GainStars(curPlayer.nStars);

                            // The social and next buttons stay hidden until the screenshot step
                            // has waited its delay.
                            butFB.active = false;
                            butTwitter.active = false;
                            butGameCenter.active = false;
                            butsNext.SetActiveRecursively(false);
                        }
                    }
                }
                break;
            case MainState.STATE_FADEOUT_END_LEVEL:
                // Advances both counters each frame until both report finished, then lights the
                // fireworks, stores finalScore and moves on to the screenshot step.
                if (txtTotalScore != null)
                {
                    if (!stTotal.bFin || !stStars.bFin)
                    {
                        stTotal.Update();
                        if (bNewScore)
                        {
                            txtTotalScore.text = "New Best Score : " + stTotal.score.ToString("f0");
                            txtTotalScore.color = new Color(1.0f, 1.0f, 0.0f);
                        }
                        else
                        {
                            txtTotalScore.text = "Score : " + stTotal.score.ToString("f0");
                        }
                        txtTotalScore.Commit();

                        stStars.Update();
                        tmStarLevelEnd.text = string.Empty + stStars.score.ToString("f0");
                        tmStarLevelEnd.Commit();
                    }
                    else
                    {
                        if (bNewScore)
                        {
                            GameObject.Find("/_CamLevelEnd/Stats/txtTotalScore/pfFireworks").renderer.enabled = true;
                        }
                        txtTotalScore.gameObject.AddComponent<Wobble>().init(1.1f, 1.1f, 1.1f, 0.3f);
                        bNewScore = false;
                        finalScore = stTotal.score.ToString("f0");

                        SoundManger.PlaySound(SoundManger.AC_AWESOME);

                        curState = MainState.STATE_SCREEN_GRAB;

                        if (SetDevice.bHeyzap)
                        {
                            if (SetDevice.bHeyzapAdds)
                                HeyzapLib.showAd();

                            // Submits the total of all saved level scores to a fixed leaderboard
                            // id, then this level's tally to the level's own code.
                            float score = LoadTotalScore();
                            HeyzapLib.submitScore(string.Empty + score, long.Parse(score.ToString("f0")) + " Total Points from all Levels", "1jg");
                            HeyzapLib.submitScore(string.Empty + finalScore, _SocialNet.strMsg(string.Empty + finalScore, curLevel, false), heyzapLeadCode);
                        }
                        _ShowAdds.RemoveAdds();
                    }
                }
                break;
            case MainState.STATE_SCREEN_GRAB:
                // Requests the screenshot once, then waits in the next state. Time.time is scaled,
                // so the 0.6 second wait is measured in game time.
                _SocialNet.GetScreenShot();
                stopTime = Time.time;
                curState = MainState.STATE_SCREEN_GRAB_END;
                break;
            case MainState.STATE_SCREEN_GRAB_END:
                if (Time.time - stopTime > 0.6f)
                {
                    if (SetDevice.bEveryPlay)
                    {
                        Everyplay.SharedInstance.StopRecording();
                        Everyplay.SharedInstance.SetMetadata("level", curLevel.ToString());
                        Everyplay.SharedInstance.SetMetadata("score", stTotal.score.ToString("f0"));
                        Everyplay.SharedInstance.SetMetadata("level_name", _SocialNet.strMsg(stTotal.score.ToString("f0"), curLevel));
                    }

                    butsNext.SetActiveRecursively(true);

                    goEOLBlob.SetActiveRecursively(false);
                    butHeyzap.active = false;
                    butEveryPlay.active = false;

                    // Available share buttons are laid out left to right, 100 units apart. With
                    // both present, Facebook sits at 0 and Twitter at 100; with only Twitter, it
                    // sits at 0.
                    int xFB = 0;

                    if (_SocialNet.bFBSheet())
                    {
                        butFB.active = true;
                        butFB.transform.localPosition = new Vector2(xFB, 0);
                        xFB += 100;
                    }

                    if (_SocialNet.bTwitterSheet())
                    {
                        butTwitter.active = true;
                        butTwitter.transform.localPosition = new Vector2(xFB, 0);
                        xFB += 100;
                    }

                    xFB = 0;

                    if (SetDevice.bHeyzap)
                    {
                        butHeyzap.SetActiveRecursively(true);
                    }

                    if (SetDevice.bEveryPlay)
                    {
                        butEveryPlay.SetActiveRecursively(true);
                    }
                    
                    curState = MainState.STATE_FADEOUT_END;
                }
                break;
            case MainState.STATE_FADEOUT_END:
                break;
            case MainState.STATE_MAIN_MENU:
            case MainState.STATE_LEVEL_SELECT:
                break;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (curState)
            {
                // Same steps as the pause button in ButPressMenus, including the pause counter.
                case MainState.STATE_GAME_PLAYING:
                    Log.logEvent(strCurLevel + " - Pause", false);
                    SoundManger.PlaySound(SoundManger.AC_BUB);
                    menuPause.SetActiveRecursively(true);
                    menuHud.SetActiveRecursively(false);
                    UpdateMusic();
                    UpdateSound();
                    curState = MainState.STATE_PAUSED;
                    PauseGame();
                    if (bCredits)
                    {
                        cheatCount++;
                    }
                    if (strCurLevel == "L01")
                    {
                        cheatCount++;
                    }
                    break;
                // Leaving from the power-up screen throws away the temporary star spending through
                // resetStarCash, the same as the Back button.
                case MainState.STATE_POWER_UP:
                    SoundManger.PlaySound(SoundManger.AC_BUB);
                    _Global.bShowLevelSelection = true;
                    _Global.ShowLoading(true);
                    LoadLevel("_MainMenu");
                    curState = MainState.STATE_LEVEL_SELECT;
                    IAP.resetStarCash();
                    break;
            }
        }
    }

    /// <summary>
    /// Passing true turns on the end-screen star counter, the navigation button renderers and the
    /// share buttons; passing false hides them.
    /// </summary>
    void HideEndLevelGui(bool bHide)
    {
        GameObject.Find("/_CamLevelEnd/AnchorStar/starCash").renderer.enabled = bHide;
        GameObject.Find("/_CamLevelEnd/AnchorStar/tmStars").renderer.enabled = bHide;
        GameObject.Find("/_CamLevelEnd/Next/butLeLevel").renderer.enabled = bHide;
        GameObject.Find("/_CamLevelEnd/Next/butLeNext").renderer.enabled = bHide;
        GameObject.Find("/_CamLevelEnd/Next/butLeRestart").renderer.enabled = bHide;
        butFB.active = bHide;
        butTwitter.active = bHide;
    }

    /// <summary>
    /// Returns 0 when neither a time best nor a jump best is stored. Otherwise it sums the three
    /// scores, where an unbeaten 999999 time or jump count scores 0.
    /// </summary>
    float curBestScore()
    {
        if ((bestTime == 999999) && (bestJump == 999999))
        {
            return 0;
        }
        else
        {
            return ScoreTime(bestTime) + ScoreJump(bestJump) + ScoreStar(bestStars);
        }
    }

    /// <summary>
    /// Keys are built from the scene name, for example "L05_time", "L05_jump" and "L05_star", with
    /// defaults that mean no best is stored.
    /// </summary>
    void ppLoadLevel(string l)
    {
        string lTime = l + "_time";
        string lJump = l + "_jump";
        string lStar = l + "_star";

        bestTime = EncryptedPlayerPrefs.GetFloat(lTime, 999999);
        bestJump = EncryptedPlayerPrefs.GetInt(lJump, 999999);
        bestStars = EncryptedPlayerPrefs.GetInt(lStar, 0);

        totalTime = EncryptedPlayerPrefs.GetFloat("totalTime", 0);
        totalJumps = EncryptedPlayerPrefs.GetFloat("totalJumps", 0);
        totalStars = EncryptedPlayerPrefs.GetFloat("totalStars", 0);
    }

    void ppSaveLevel(string l)
    {
        // Each `+=` inside a call adds this run to the field and passes the new total, so the
        // field and the stored value stay equal.
        EncryptedPlayerPrefs.SetFloat("totalTime", totalTime += playTime);
        EncryptedPlayerPrefs.SetFloat("totalJumps", totalJumps += curPlayer.nJumps);
        EncryptedPlayerPrefs.SetFloat("totalStars", totalStars += curPlayer.nStars);
        string lTime = l + "_time";
        string lJump = l + "_jump";
        string lStar = l + "_star";
        // The score key uses the level number, for example "5_score", which is the form
        // LoadTotalScore reads back.
        string lScore = curLevel + "_score";

        EncryptedPlayerPrefs.SetFloat(lTime, bestTime);
        EncryptedPlayerPrefs.SetInt(lJump, bestJump);
        EncryptedPlayerPrefs.SetInt(lStar, bestStars);
        EncryptedPlayerPrefs.SetFloat(lScore, curBestScore());

        // Progress moves forward only when the highest level played so far is the one finished,
        // and it is capped at _Global.MaxLevels. For example, finishing level 5 while the highest
        // is 5 makes it 6.
        if (curLevel == _Global.levelHighestPlayed)
            _Global.levelHighestPlayed++;

        if (_Global.levelHighestPlayed > _Global.MaxLevels)
            _Global.levelHighestPlayed = _Global.MaxLevels;

        EncryptedPlayerPrefs.SetInt("levelHighestPlayed", _Global.levelHighestPlayed);
        EncryptedPlayerPrefs.SetInt("levelLastPlayed", curLevel);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sums the saved "&lt;n&gt;_score" values for levels 1 through _Global.MaxLevels; a level
    /// without a saved score adds 0.
    /// </summary>
    float LoadTotalScore()
    {
        float total = 0;
        float score = 0;

        for (int i = 1; i < _Global.MaxLevels + 1; i++)
        {
            score = EncryptedPlayerPrefs.GetFloat(i + "_score", 0);
            Debug.Log("score " + i + ", " + score);
            total += score;
        }

        return total;
    }

    /// <summary>
    /// One thousand points per second under the goal, plus a base of 1000, or 0 when over the goal.
    /// A goal of 30 and a time of 25.5 give 5500; 30 exactly gives 1000; 31 gives 0.
    /// </summary>
    float ScoreTime(float t)
    {
        float score = (goalTime - t) * 1000;

        if (score < 0)
            return 0;

        score += 1000;

        return score;
    }

    /// <summary>
    /// Same scheme per jump. A goal of 10 with 8 jumps gives 3000, and 11 jumps gives 0.
    /// </summary>
    int ScoreJump(int j)
    {
        int score = (goalJump - j) * 1000;

        if (score < 0)
            return 0;

        score += 1000;

        return score;
    }

    /// <summary>
    /// One thousand points per star, with no goal involved.
    /// </summary>
    int ScoreStar(int s)
    {
        return s * 1000;
    }

    /// <summary>
    /// Refreshes the HUD counters. playTime is derived from StartTime and stays fixed when goalTime
    /// is 0. Both branches write the same three values.
    /// </summary>
    void UpdateStats()
    {
        if (goalTime != 0)
        {
            playTime = Time.timeSinceLevelLoad - StartTime;
        }

        if (!bSurvival)
        {
            tmStars.text = string.Empty + curPlayer.nStars;
            tmStars.Commit();

            tmTime.text = playTime.ToString("f2");
            tmTime.Commit();

            tmJumps.text = string.Empty + curPlayer.nJumps;
            tmJumps.Commit();
        }
        else
        {
            tmStars.text = curPlayer.nStars + string.Empty;
            tmStars.Commit();

            tmJumps.text = curPlayer.nJumps + string.Empty;
            tmJumps.Commit();

            tmTime.text = playTime.ToString("f2") + string.Empty;
            tmTime.Commit();
        }
    }

    /// <summary>
    /// Each drag begin resets the running drag point. In free camera mode, state 1 leaves the
    /// camera in place. In play, only finger 0 can start an aim, and only while time is not paused
    /// and no aim is already running.
    /// </summary>
    void OnDragBegin(int f, Vector2 fPos, Vector2 fStart)
    {
        dragX = 0;
        dragY = 0;

        switch (curState)
        {
            case MainState.STATE_LOOK_AROUND:
                CamLook(fStart, 1);
                break;

            case MainState.STATE_GAME_PLAYING:
                if ((Time.timeScale != 0) && (f == 0) && (!bDrag))
                {
                    dragStart = fStart;
                    bDrag = true;
                    curPlayer.DragStart();
                }
                break;
        }
    }

    /// <summary>
    /// In free camera mode each move pans the camera. In play, finger 0 steers while falling or
    /// gliding, aims while standing, charging or inside a cannon, and can flag an after-touch
    /// during the falling part of a jump.
    /// </summary>
    void OnDragMove(int f, Vector2 fPos, Vector2 fDelta)
    {
        switch (curState)
        {
            case MainState.STATE_LOOK_AROUND:
                CamLook(fDelta, 2);
                break;

            case MainState.STATE_GAME_PLAYING:
                if ((f == 0) && (bDrag))
                {
                    if ((curPlayer.curState == Player.PlayerState.STATE_FALLING_GLIDE) || (curPlayer.curState == Player.PlayerState.STATE_FALLING) ||
                        (curPlayer.bJumpGlide) || (curPlayer.bShroomGlide) || (curPlayer.bJumpAfterTouch))
                    {
                        // Gliding and falling states take only the horizontal movement of this
                        // frame.
                        curPlayer.DragFall(fDelta.x);
                    }
                    else if ((curPlayer.curState == Player.PlayerState.STATE_CANNON) || (curPlayer.curState == Player.PlayerState.STATE_CANNON_SPIN) ||
                            (curPlayer.curState == Player.PlayerState.STATE_BREATH_STAND) || (curPlayer.curState == Player.PlayerState.STATE_BREATH_WALL) ||
                            (curPlayer.curState == Player.PlayerState.STATE_JUMP_CHARGE) || (curPlayer.curState == Player.PlayerState.STATE_JUMP_WALL_CHARGE))
                    {
                        // Aim trace: a start of (100,200) and a first delta of (-30,40) with the
                        // finger at (70,240) give a running point of (70,160). That makes c 50 and
                        // dx 30, so the angle is acos(0.6), about 53.13 degrees. Since x2 is less
                        // than x1, the call is DragMove(50, 53.13, -1).
                        float x1 = dragStart.x;
                        float y1 = dragStart.y;
                        float x2 = fPos.x;
                        float y2 = fPos.y;

                        // (0,0) marks an unset running point, which is seeded from the drag start
                        // on the first move.
                        if ((dragX == 0) && (dragY == 0))
                        {
                            dragX = x1;
                            dragY = y1;
                        }

                        dragX += fDelta.x;
                        // The vertical delta is subtracted, so the running point moves opposite to
                        // the finger in y while following it in x.
                        dragY -= fDelta.y;

                        float c = Vector2.Distance(new Vector2(x1, y1), new Vector2(dragX, dragY));
                        float dx = x1 - x2;

                        float AngleRad = Mathf.Acos(dx / c);
                        float AngleDeg = Utils.Rad2Deg(AngleRad);

                        if (bDragOpp)
                        {
                            if (AngleDeg > 90)
                            {
                                AngleDeg = (AngleDeg - 180) * -1.0f;
                            }

                            if (y2 > y1)
                            {
                                AngleDeg = 0;
                            }

                            if (x2 > x1)
                            {
                                curPlayer.DragMove(c, AngleDeg, -1);
                            }
                            else
                            {
                                curPlayer.DragMove(c, AngleDeg, 1);
                            }
                        }
                        else
                        {
                            // Cannon aims keep angles below horizontal: with the finger under the
                            // start, a positive angle is negated, so 53.13 becomes -53.13.
                            if ((curPlayer.curState == Player.PlayerState.STATE_CANNON) || (curPlayer.curState == Player.PlayerState.STATE_CANNON_SPIN))
                            {
                                if ((x2 > x1) && (AngleDeg > 90))
                                {
                                    AngleDeg = (AngleDeg - 180) * -1.0f;
                                }

                                if ((y2 < y1) && (AngleDeg > 0))
                                {
                                    AngleDeg = AngleDeg * -1;
                                }
                            }
                            else
                            {
                                // Standing aims fold obtuse angles back into 0 to 90 degrees, so
                                // 126.87 becomes 53.13. A finger below the start gives angle 0.
                                if (AngleDeg > 90)
                                {
                                    AngleDeg = (AngleDeg - 180) * -1.0f;
                                }

                                if (y2 < y1)
                                {
                                    AngleDeg = 0;
                                }
                            }

                            // The last argument is the horizontal direction: +1 when the finger is
                            // right of the start, -1 otherwise. The mirrored branch above reverses
                            // these signs.
                            if (x2 > x1)
                            {
                                curPlayer.DragMove(c, AngleDeg, 1);
                            }
                            else
                            {
                                curPlayer.DragMove(c, AngleDeg, -1);
                            }
                        }
                    }
                    else if ((curPlayer.curState == Player.PlayerState.STATE_JUMPING) && (curPlayer.dy < 0) && (curPlayer.jumpCounter > 0))
                    {
                        // A touch during the falling part of a jump, while jumpCounter is above 0,
                        // only sets a flag that Player reads.
                        curPlayer.bJumpAfterTouched = true;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Clears the running point. In free camera mode the pan starts coasting; in play, finger 0's
    /// release ends the aim through DragEnd.
    /// </summary>
    void OnDragEnd(int f, Vector2 fPos)
    {
        dragX = 0;
        dragY = 0;

        switch (curState)
        {
            case MainState.STATE_LOOK_AROUND:
                CamLook(fPos, 3);
                break;

            case MainState.STATE_GAME_PLAYING:
                if ((f == 0) && (bDrag))
                {
                    bDrag = false;
                    curPlayer.DragEnd();
                }
                break;
        }
    }

    /// <summary>
    /// Moves the free camera. The current position is first clamped into the pan bounds. State 1
    /// changes nothing, state 2 follows a drag, and state 3 coasts. Because the clamp applies to
    /// the starting point on every call, a step can overshoot a bound for a frame before it is
    /// pulled back.
    /// </summary>
    void CamLook(Vector2 fDelta, int state)
    {
        float minX = this.minX;
        float minY = this.minY;
        float maxX = this.maxX;
        float maxY = this.maxY;

        float camX = cam.transform.position.x;
        float camY = cam.transform.position.y;

        if (camX < minX) camX = minX;
        if (camX > maxX) camX = maxX;

        if (camY < minY) camY = minY;
        if (camY > maxY) camY = maxY;

        switch (state)
        {
            case 1:
                break;

            // The camera moves opposite the finger by delta times _Global.PanDelta at depth
            // _Global.PanZoom. For example, a delta x of 10 with PanDelta 0.5 moves x by -5 and
            // records a coast speed of 5 in direction +1. A zero delta gives direction -1 and
            // speed 0.
            case 2:

                if (fDelta.x > 0)
                    dirCamX = 1;
                else
                    dirCamX = -1;

                if (fDelta.y > 0)
                    dirCamY = 1;
                else
                    dirCamY = -1;

                dCamX = Mathf.Abs(fDelta.x) * _Global.PanDelta;
                dCamY = Mathf.Abs(fDelta.y) * _Global.PanDelta;

                cam.transform.position = new Vector3(camX - fDelta.x * _Global.PanDelta, camY - fDelta.y * _Global.PanDelta, _Global.PanZoom);
                break;

            // Speed drops by _Global.PanSlowDown per second, never below 0, and the camera keeps
            // moving against the last drag direction until the speed reaches zero.
            case 3:
                dCamX -= _Global.PanSlowDown * Time.deltaTime;
                dCamY -= _Global.PanSlowDown * Time.deltaTime;

                if (dCamX < 0) dCamX = 0;
                if (dCamY < 0) dCamY = 0;

                cam.transform.position = new Vector3(camX - dCamX * dirCamX, camY - dCamY * dirCamY, cam.transform.position.z);
                break;
        }
    }

    /// <summary>
    /// Hides the level-end camera and shows the loading overlay before the synchronous scene load.
    /// </summary>
    void LoadLevel(string s)
    {
        camLevelEnd.SetActiveRecursively(false);
        _Global.ShowLoading(true);
        Application.LoadLevel(s);
    }

    /// <summary>
    /// Builds the scene name from curLevel, with two digits below 10: 7 becomes "L07" and 12
    /// becomes "L12".
    /// </summary>
    void LoadLevel(int n)
    {
        camLevelEnd.SetActiveRecursively(false);
        _Global.ShowLoading(true);

        if (curLevel < 10)
        {
            Application.LoadLevel("L0" + curLevel);
        }
        else
        {
            Application.LoadLevel("L" + curLevel);
        }
    }

    /// <summary>
    /// Detaches this component from the static FingerGestures events, which would otherwise keep
    /// calling it after the scene is gone.
    /// </summary>
    void OnDestroy()
    {
        FingerGestures.OnFingerDragBegin -= OnDragBegin;
        FingerGestures.OnFingerDragMove -= OnDragMove;
        FingerGestures.OnFingerDragEnd -= OnDragEnd;
    }

    /// <summary>
    /// Hides every sprite named "tick" under each button in lButIAP.
    /// </summary>
    void UnTick()
    {
        for (int i = 0; i < lButIAP.Count; i++)
        {
            Component[] tmp = lButIAP[i].GetComponentsInChildren(typeof(tk2dSprite));

            foreach (tk2dSprite t in tmp)
            {
                if (t.name == "tick")
                {
                    t.renderer.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Handles the power-up, shop-entry, back, play and "more stars" buttons. After any press it
    /// rolls back a toggle that would overdraw the star balance, refreshes the three star counters
    /// and redraws the ticks.
    /// </summary>
    void ButPressIAP(tk2dButton b)
    {
        switch (b.name)
        {
            case "butBackMoreStars":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                camMoreStars.SetActiveRecursively(false);
                break;
            case "butShopMoreStars":
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                camMoreStars.SetActiveRecursively(false);
                camPowerUp.SetActiveRecursively(false);
                camShop.SetActiveRecursively(true);
                break;
            case "butiapGuide":
                toggleIAP(IAP.iapGuide);
                // The plain and super versions of the guide, and of the magnet, are exclusive.
                // Selecting one while the other is on turns the other off and refunds its cost to
                // the temporary balance.
                if (biap[IAP.iapSuperGuide] && (biap[IAP.iapGuide]))
                {
                    biap[IAP.iapSuperGuide] = false;
                    IAP.AddTmpStarCash(IAP.IAPCost[IAP.iapSuperGuide]);
                }
                break;
            case "butiapSuperGuide":
                toggleIAP(IAP.iapSuperGuide);
                if (biap[IAP.iapSuperGuide] && (biap[IAP.iapGuide]))
                {
                    biap[IAP.iapGuide] = false;
                    IAP.AddTmpStarCash(IAP.IAPCost[IAP.iapGuide]);
                }
                break;
            case "butiapMagnet":
                toggleIAP(IAP.iapMagnet);
                if (biap[IAP.iapSuperMagnet] && (biap[IAP.iapMagnet]))
                {
                    biap[IAP.iapSuperMagnet] = false;
                    IAP.AddTmpStarCash(IAP.IAPCost[IAP.iapSuperMagnet]);
                }
                break;
            case "butiapSuperMagnet":
                toggleIAP(IAP.iapSuperMagnet);
                if (biap[IAP.iapSuperMagnet] && (biap[IAP.iapMagnet]))
                {
                    biap[IAP.iapMagnet] = false;
                    IAP.AddTmpStarCash(IAP.IAPCost[IAP.iapMagnet]);
                }
                break;
            case "butiapSticky":
                toggleIAP(IAP.iapSticky);
                break;
            case "butiapInvincible":
                toggleIAP(IAP.iapInvincible);
                break;
            case "butiapPan":
                toggleIAP(IAP.iapPan);
                break;
            case "butShop":
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                camPowerUp.SetActiveRecursively(false);
                camShop.SetActiveRecursively(true);
                break;
            case "butPowerUpBack":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                _Global.bShowLevelSelection = true;
                _Global.ShowLoading(true);
                LoadLevel("_MainMenu");
                curState = MainState.STATE_LEVEL_SELECT;
                IAP.resetStarCash();
                break;
            // Starts play. The state is set before IAPCheck so that pan mode can replace it. Only
            // a non-pan start marks the player ready and starts the timer. CommitStarCash then
            // makes the temporary spending permanent.
            case "butPowerUpPlay":
                SoundManger.PlaySound(SoundManger.AC_YIPEE);
                ResumeGame();
                menuHud.SetActiveRecursively(true);
                camPowerUp.SetActiveRecursively(false);
                curState = MainState.STATE_GAME_PLAYING;

                _ShowAdds.ShowAddsInGame();

                IAPCheck();
                curPlayer.UpdatePowerUp();
                if (_Global.bPan)
                {
                    butPanResume.gameObject.active = true;
                    butPause.gameObject.active = false;
                    holderStats.SetActiveRecursively(false);
                }
                else
                {
                    butPanResume.gameObject.active = false;
                    butPause.gameObject.active = true;
                    curPlayer.bReady = true;

                    StartTime = Time.timeSinceLevelLoad;
                }
                IAP.CommitStarCash();

                if ((goWorld != null) && (_Global.bNoParticles))
                {
                    GameObject PS = GameObject.Find("_SFX");

                    if (PS != null)
                    {
                        PS.SetActiveRecursively(false);
                    }
                }

                // Recording is restarted here so the clip covers only play. ButPressMenus'
                // butEveryPlay later replays the last recording.
                if (SetDevice.bEveryPlay)
                {
                    Everyplay.SharedInstance.StopRecording();
                    Everyplay.SharedInstance.StartRecording();
                }
                break;
        }

        // An overdraft opens the "more stars" screen and toggles the last power-up back silently.
        // For example, a balance of 10 and a cost of 15 leave -5; the undo refunds the 15, so the
        // total is 10 again.
        if (IAP.starCash + IAP.tmpStarCash < 0)
        {
            camMoreStars.SetActiveRecursively(true);
            SoundManger.StopSound();
            SoundManger.PlaySound(SoundManger.AC_UPSET);
            toggleIAP(curIAP, false);
        }

        IAP.UpdateStarCash(tmStarPowerUp);
        IAP.UpdateStarCash(tmStarLevelEnd);
        IAP.UpdateStarCash(tmStarShop);

        //clear ticks
        for (int i = 0; i < lButIAP.Count; i++)
        {
            // Ticks are redrawn after every press, including the overdraft undo above, so they
            // always match biap at the same list position.
            Component[] tmp = lButIAP[i].GetComponentsInChildren(typeof(tk2dSprite));

            foreach (tk2dSprite t in tmp)
            {
                if (t.name == "tick")
                {
                    t.renderer.enabled = biap[i];
                }
            }
        }
    }

    /// <summary>
    /// Index of the most recent toggle, used by the overdraft undo in ButPressIAP; -1 until the
    /// first toggle.
    /// </summary>
    int curIAP = -1;
    void toggleIAP(int iap)
    {
        toggleIAP(iap, true);
    }

    /// <summary>
    /// Flips a power-up's flag. Switching it on subtracts its cost from the temporary balance and
    /// switching it off refunds it, with optional on/off sounds. It also shows that power-up's
    /// description.
    /// </summary>
    void toggleIAP(int iap, bool bPlaySound)
    {
        curIAP = iap;
        int cost = IAP.IAPCost[iap];

        biap[iap] = (!biap[iap]);

        if (biap[iap])
        {
            IAP.SubTmpStarCash(cost);
            if (bPlaySound)
                SoundManger.PlaySound(SoundManger.AC_ON);
        }
        else
        {
            IAP.AddTmpStarCash(cost);
            if (bPlaySound)
                SoundManger.PlaySound(SoundManger.AC_OFF);
        }

        txtIAP.text = IAP.IAPDesciption[iap];
        txtIAP.Commit();
    }

    /// <summary>
    /// Handles the shop screen: going back to the power-up screen, or buying star packs 0 to 4
    /// through IAP. Afterwards all three star counters are refreshed.
    /// </summary>
    void ButPressShop(tk2dButton b)
    {
        Debug.Log(b.name);
        switch (b.name)
        {
            case "butShopBack":
                SoundManger.PlaySound(SoundManger.AC_BUB);
                camPowerUp.SetActiveRecursively(true);
                // Reactivating camPowerUp does not by itself bring back its _CamSFX child, so the
                // child is enabled separately, as init does.
                GameObject.Find("/_CamPowerUp/_CamSFX").GetComponent<Camera>().gameObject.SetActiveRecursively(true);
                camShop.SetActiveRecursively(false);
                break;
            case "butStar1":
                IAP.BuyStars(0);
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
            case "butStar2":
                IAP.BuyStars(1);
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
            case "butStar3":
                IAP.BuyStars(2);
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
            case "butStar4":
                IAP.BuyStars(3);
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
            case "butStar5":
                IAP.BuyStars(4);
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
            // The free-stars button only plays the bell; no stars are granted here.
            case "butStarFree":
                SoundManger.PlaySound(SoundManger.AC_SHOP_BELL);
                break;
        }

        IAP.UpdateStarCash(tmStarPowerUp);
        IAP.UpdateStarCash(tmStarLevelEnd);
        IAP.UpdateStarCash(tmStarShop);
    }

    /// <summary>
    /// Appends the button to the given list. The order of calls is the order ButPressIAP uses for
    /// its ticks.
    /// </summary>
    void AddToList(List<tk2dButton> lBut, tk2dButton but)
    {
        lBut.Add(but);
    }
}
