using UnityEngine;

public class CallBackObj : MonoBehaviour {

	public static bool bLevelSlide=false;


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

	/// <summary>
	/// Clears the static flag shared across instances, ending the level slide.
	/// </summary>
	public void CompleteLevelSlide()
	{
		bLevelSlide = false;
		Debug.Log("bLevelSlide = false;");
	}
	
}
