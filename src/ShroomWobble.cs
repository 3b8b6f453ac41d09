/*
 * Scales the object with an iTween loop when Wobble is called. Complete counts iTween's oncomplete
 * callbacks, and on the second one it resets the counter, stops every tween on the object and
 * re-enables its collider.
 */
using UnityEngine;
using System.Collections;

public class ShroomWobble : MonoBehaviour {
	
	public string sEaseType = "easeInOutQuad";
	public string sLoopType = "pingPong";
	public float sx = 0.0f;
	public float sy = 0.0f;
	public float sz = 0.0f;
	public float sTime = 0.0f;
	private int count;
	
	public void init(float x, float y, float z, float t) {
		sx = x;
		sy = y;
		sz = z;
		sTime = t;
	}
	
	void Start () {
		
	}
	
	public void Wobble () {
		
		Hashtable args = new Hashtable();
		// With a zero sTime no tween starts, so Complete never runs and the collider is left as it
		// is.
		if (sTime != 0.0f) {
			args.Add("x", sx);
			args.Add("y", sy);
			args.Add("z", sz);
			args.Add("delay", 0);
			args.Add("time", sTime);
			args.Add("easetype", sEaseType);
			args.Add("oncomplete", "Complete");
			args.Add("looptype", sLoopType);
			iTween.ScaleBy(this.gameObject, args);
		}
	}
	
	void Complete () {
		count++;
		// Needs two callbacks: count goes 1, then 2, and only then does it reset to 0 and stop.
		if (count > 1) {
			count = 0;
			iTween.Stop (this.gameObject);
			collider.enabled = true;
		}
		
	}
	
}
