using UnityEngine;

public class Wait : MonoBehaviour {

	
	private float startTime;
	private float waitTime;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Start(float waitTime) {
		this.waitTime = waitTime;
		this.startTime = Time.time;
	}
	
	/// <summary>
	/// Stays true until more than waitTime seconds of Time.time have passed since Start(float).
	/// That is a separate overload, not Unity's Start().
	/// </summary>
	public bool bWaiting () {
		if (Time.time - this.startTime > this.waitTime) {
			return false;
		} else {
			return true;
		}
	}
	
}
