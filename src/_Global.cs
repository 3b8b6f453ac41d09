/*
 * Static tuning values and flags shared across the game, plus helpers that load and save progress
 * through EncryptedPlayerPrefs and show or hide a loading-screen camera. Every field is a public
 * mutable static, so a change from any script is seen everywhere and persists across scene loads
 * until reassigned. ppLoadSettings must run before the level fields and IAP.starCash hold saved
 * data.
 */
using UnityEngine;

public class _Global : MonoBehaviour {
	
	public static int MIN_ANGLE = 20;
	public static int MAX_ANGLE = 90;
	public static int DEFAULT_MAX_ARC = 5;
	/// <summary>
	/// Copies DEFAULT_MAX_ARC (5) once at type initialization, so later changes to DEFAULT_MAX_ARC
	/// do not reach MAX_ARC.
	/// </summary>
	public static int MAX_ARC = DEFAULT_MAX_ARC;
	public static float MAX_VEL = 50;
	public static float MAX_HORIZONTAL_MOVE = 0.2f;
	
	public static float GARVITY = 10;
	public static float FALL_SPEED = 40;
	public static float MAX_FALL_DY = 1.5f;
	public static float FALL_GLIDE_SPEED = 45;
	public static float JUMP_GLIDE_SPEED = 25;
	public static float SHROOM_GLIDE_SPEED = 40;
	public static bool bShroomAfterTouch = true;
	
	public static float JUMP_TIME_STEP = 3.5f;
	
	public static float TELEPORT_VEL = 180;
	public static float CANNON_VEL = 65;
	public static int maxSparkle = 1;
	
	
	public static float levelPositionX;
	public static float FALL_GLIDE_REDUCTION_SPEED = 100;
	public static float StarCollectTime = 1.0f;
	public static int StarCollectCount1 = 5;
	public static int StarCollectCount2 = 10;
	public static int StarCollectCount3 = 20;
	public static int StarCollectBonus1 = 5000;
	public static int StarCollectBonus2 = 10000;
	public static int StarCollectBonus3 = 20000;
	
	public static bool bJumpAfterTouch = true;
	public static bool bShowLevelSelection = false;
	public static bool bValentine = false;
	public static bool bUnlockAllLevels = false;
	public static bool bGameCenter = true;
	public static bool bFlurry = true;
	
	public static int FPS = 60;
	public static float FADE_SPEED = 0.75f;
	public static float DEAD_FADE_SPEED = 0.4f;
	public static bool bNoStars = false;
	public static bool b3DStar = true;
	public static bool bTick = false;
	public static bool bNoParticles = false;
	public static bool bNoStarRotation = false;
	public static bool bMusicPlay = false;
	public static bool bLoadingScreen = false;			// load loading screen
	public static GameObject camLoading;
	
	
	public static int MaxLevels = 30;
	public static int levelHighestPlayed = 0;
	public static int levelLastPlayed = 0;
	
	public static float DistRatio = 1.25f;
	
	
	// super magnet
	public static int MagnetSpeed = 2;
	/// <summary>
	/// PlayerMagnet sizes its star buffer from this when each instance is created, so a change
	/// affects only magnets created afterwards.
	/// </summary>
	public static int MagnetIndex = 25;
	/// <summary>
	/// PlayerMagnet.Awake copies this into the controller's radius and height, so 0 gives a
	/// zero-sized catch area.
	/// </summary>
	public static float MagnetSize = 0;				// width of magnet
	
	// in app purchase guide
	public static int IAP_GUIDE = 10;
	public static int IAP_SUPER_GUIDE = 20;
	public static float IAP_MAGNET = 0.5f;
	public static float IAP_SUPER_MAGNET = 1.0f;
	
	
	// PAN stuff
	public static float CAM_MOVE_SPEED = 24;
	public static float CAM_YOFFSET = 2;
	public static int maxZoomOut = -180;
	public static int maxZoomIn = -100;
	public static int maxZoomOutSpeed = 75;
	public static int maxZoomInSpeed = 40;
	public static float PanZoom = -300;
	public static float PanSlowDown = 10;
	public static float PanDelta = 0.25f;
	public static float PanBorder = 0.8f;
	public static bool bPan = false;
	
	// sticky magnet
	public static bool bStick = false;
	
	public static bool bInvincible = false;


	public static void ppLoadSettings () {
		// On first run the defaults apply: position 0 and level 1 for both highest and last
		// played.
		levelPositionX = EncryptedPlayerPrefs.GetFloat ("levelPositionX", 0);	
		levelHighestPlayed = EncryptedPlayerPrefs.GetInt ("levelHighestPlayed", 1);	
		levelLastPlayed = EncryptedPlayerPrefs.GetInt ("levelLastPlayed", 1);	
		// Star cash is stored as a string, and Convert.ToInt32 throws FormatException if the
		// stored value is not a whole number.
		IAP.starCash = System.Convert.ToInt32(EncryptedPlayerPrefs.GetString("starCash","0"));	
	}
	/// <summary>
	/// Writes only levelPositionX; the level numbers and star cash are not saved here.
	/// </summary>
	public static void ppSaveSettings () {
		EncryptedPlayerPrefs.SetFloat ("levelPositionX", levelPositionX);	


	}
	
	
	public static void ShowLoading (bool bFlag) {
		if (camLoading != null) {
			// Turns the whole camera hierarchy on or off, and does nothing while camLoading is
			// unassigned.
			camLoading.gameObject.SetActiveRecursively(bFlag);
		}
	}
}
