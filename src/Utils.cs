/*
 * Static helpers: a shared System.Random, degree-based trig wrappers that convert to radians for
 * Mathf, an FPS counter, a millisecond clock and a recursive layer setter. UpdateFPS keeps its
 * running totals in static fields, so it expects one call per frame from a single caller.
 */
using System;

using UnityEngine;

class Utils {
	static System.Random RandNum = new System.Random();
	
	// FPS vars
	static float updateInterval = 0.5f;
	static float accum = 0f; 
	/// <summary>
	/// Starts at 0, so the first UpdateFPS call already closes an interval and reports a one-frame
	/// reading.
	/// </summary>
	static float timeleft;
	static int frames = 0;
	
	// Random number generator
	public static int rnd(int n)	{ return RandNum.Next(n); }
	/// <summary>
	/// Upper bound is exclusive: rnd(1, 7) returns 1 to 6.
	/// </summary>
	public static int rnd(int n, int m)	{return RandNum.Next(n,m);}
		
	// trig functions
	public static float Deg2Rad (float angle) {
	   return Mathf.PI*angle/180;
	}
	
	public static float Rad2Deg(float angle) {
		return angle*180/Mathf.PI;
	}
	
	public static float TanAngle (float x, float y) {
		// Atan gives only -90 to 90 degrees, so the quadrant is lost: x=-1, y=1 returns -45, not
		// 135.
		return Rad2Deg( Mathf.Atan(y/x) );
	}
	public static float Cos (float angle) {
		return Mathf.Cos (Deg2Rad (angle));
	}
   
	public static float Sin (float angle) {
		return Mathf.Sin (Deg2Rad (angle));
	}
	
	
	
	// calculate FPS
	public static void UpdateFPS (GameObject txtFPS) {
		// Inside your update function
		timeleft -= Time.deltaTime; 
		// Adds each frame's instantaneous rate, so 30 frames of 1/60 s sum to 1800 and average to
		// 60 FPS when the interval closes.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);

			txtFPS.guiText.text = format;
			if(fps < 10) {
				txtFPS.guiText.material.color = Color.red;
			} else if(fps < 30){
				txtFPS.guiText.material.color = Color.yellow;
			} else {
				txtFPS.guiText.material.color = Color.green;
			}
			timeleft = updateInterval; 
			accum = 0;
			frames = 0;
		}
	}
	
	
	
	public static long timeNow () {
		// DateTime ticks are 100 ns, so dividing by 10000 gives local-time milliseconds since year
		// 1.
		return (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond);
	}
	
	public static void SetLayerRecursively(GameObject go, string layer){
      // Includes go itself and inactive children, because the true flag asks for inactive
      // components too.
      foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
	      child.gameObject.layer = LayerMask.NameToLayer(layer);
	}
}
