/*
 * Counts score up from start toward end at dt units per second on each frame, then clamps it to
 * end and sets bFin once end is reached.
 */
using UnityEngine;

public class ScoreTick : MonoBehaviour {
	
	public float score = 0;
	private float start = 0;
	private float end = 0;
	private float dt = 0;
	
	// see if this score is done
	public bool bFin = false;
	
	public ScoreTick (float start, float end, float dt) {
		this.start = start;
		this.end = end;
		this.dt = dt;
		score = start;
	}

	public void Update () {
		if (score < end) {
			score += dt*Time.deltaTime;
		} else {
			score = end;
			bFin = true;
		}
	}
	
	
	
}
