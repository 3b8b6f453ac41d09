/*
 * Static sound player. init runs once: it instantiates the pfAudioSources prefab, takes its
 * AudioSource, and loads every path in strAC into ac at the same index. The AC_ constants are
 * indices into that array, so PlaySound(AC_JUMP) plays strAC[5]. init must run before PlaySound,
 * StopSound or IsPlaying, which all use audSrc.
 */
using UnityEngine;

public class SoundManger : MonoBehaviour {
	public static AudioSource audSrc;
	private static AudioClip[] ac;

	/// <summary>
	/// Order defines the clip indices, so inserting a path shifts every AC_ constant after it.
	/// Indices 2 and 4 both load "sfx/pickup".
	/// </summary>
	private static string[] strAC = new string[] {
		"sfx/menu_1",
		"sfx/menu_2",
		
		"sfx/pickup",
		"sfx/shop-bells",
		"sfx/pickup",
		"sfx/jump",
		
		"sfx/upset",
		"sfx/yipee",
		"sfx/yeah",
		"sfx/awesome",
		"sfx/amazing",
		"sfx/great",
		"sfx/collected",
		"sfx/boingjump",
		"sfx/neo/babble4",
	};

	public static int AC_ON = 0;
	public static int AC_OFF = 1;
	public static int AC_BUB = 2;
	public static int AC_SHOP_BELL = 3;
	public static int AC_PICKUP = 4;
	public static int AC_JUMP = 5;
	
	// level completed 
	public static int AC_UPSET = 6;
	public static int AC_YIPEE = 7;
	public static int AC_YEAH = 8;
	public static int AC_AWESOME = 9;
	public static int AC_AMAZING = 10;
	public static int AC_GREAT = 11;
	public static int AC_COLLECTED = 12;
	public static int AC_BOING_JUMP = 13;
	public static int AC_BABBLE = 14;
	
	
	private static bool bInit = false;
	
	// Option that you can set to disable sound
	public static bool bPlaySound = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public static void init () {
		if (!bInit) {
			GameObject go = Instantiate(Resources.Load("pfAudioSources")) as GameObject;
			audSrc = go.GetComponent<AudioSource>();
			audSrc.name = "_AudioSounds";
			
			ac = new AudioClip[strAC.Length];	
			for (int i = 0; i < strAC.Length; i++) {
				ac[i] = (AudioClip)Resources.Load (strAC[i]);
			}
			
			// Called on the component, this keeps its whole GameObject alive across scene loads.
			DontDestroyOnLoad (audSrc);
			bInit = true;
		}
	}
	
	public static void PlaySound(int i) {
		if (bPlaySound) {
			// PlayOneShot lets sounds overlap on one source. Clearing bPlaySound blocks only new
			// sounds, and StopSound is still needed to cut ones already playing.
			audSrc.PlayOneShot(ac[i]);
		}
		
	}
	
	public static void StopSound() {
		audSrc.Stop();
	}
	
	public static bool IsPlaying() {
		return audSrc.isPlaying;
	}
	
}
