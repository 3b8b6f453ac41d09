using UnityEngine;

public class SimpleRotate : MonoBehaviour {
	public float x;
	public float y;
	public float z;
	public float speed = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// Skipped while paused (deltaTime 0). An axis left at 0 never turns. Any other axis turns
		// speed*deltaTime degrees this frame.
		if (Time.deltaTime != 0) {
			if (x != 0) {
				x = speed * Time.deltaTime;
			}
			if (y != 0) {
				y = speed * Time.deltaTime;
			}
			if (z != 0) {
				z = speed * Time.deltaTime;
			}
			transform.Rotate (x, y, z);
			
		}

		
	}
}
