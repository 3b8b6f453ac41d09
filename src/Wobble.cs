/*
 * Starts a looping iTween ScaleBy in Start, using the sx, sy and sz factors over sTime seconds,
 * with ping-pong looping and quad easing by default. A zero sTime leaves the object unscaled. init
 * only sets the fields, so it changes the tween only if it is called before Start runs.
 */
using UnityEngine;
using System.Collections;

public class Wobble : MonoBehaviour {
	public float sx = 0.0f;
	public float sy = 0.0f;
	public float sz = 0.0f;
	public float sTime = 0.0f;
	public string sEaseType = "easeInOutQuad";
	public string sLoopType = "pingPong";

	public void init(float x, float y, float z, float t) {
		sx = x;
		sy = y;
		sz = z;
		sTime = t;
	}
		
	// Use this for initialization
	void Start () {

		Hashtable args = new Hashtable();
		if (sTime != 0.0f) {
			args.Add("x", sx);
			args.Add("y", sy);
			args.Add("z", sz);
			args.Add("time", sTime);
			args.Add("easetype", sEaseType);
			args.Add("looptype", sLoopType);
			iTween.ScaleBy(this.gameObject, args);
		}
	}
}
