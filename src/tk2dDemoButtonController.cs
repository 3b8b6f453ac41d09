/*
 * Spins the object about the world up axis at a rate that SpinLeft, SpinRight or StopSpinning
 * sets, scaled by frame time.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour {
	private float spinSpeed = 0.0f;
	
	void Update() 
	{
		transform.RotateAround(Vector3.up, spinSpeed*Time.deltaTime); 
	}
	
	void SpinLeft() 
	{
		spinSpeed = 4; 
	}
	
	void SpinRight() 
	{
		spinSpeed = -4; 
	}
	
	void StopSpinning() 
	{
		spinSpeed = 0; 
	}
}
