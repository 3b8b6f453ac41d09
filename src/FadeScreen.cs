/*
 * Draws a full-screen texture over the GUI. On each repaint its alpha moves toward 0 (FadeIn) or 1
 * (FadeOut) at fadeSpeed per second, and bFinished reports when that end is reached.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour {
	
	Texture2D fadeOutTexture;
	Color alphaColor;
	bool bFade = false;
	float fadeSpeed = _Global.FADE_SPEED;
	int drawDepth = -1000;
	float alpha = 1.0f;
	int fadeDir = -1;
	
	
	void Start () {
		fadeOutTexture = Resources.Load("fade") as Texture2D;
		alphaColor = new Color();
	}
	
	public void setFade (float fadeSpeed) {
		this.fadeSpeed = fadeSpeed;
	}
	
	public void FadeIn() {
		alpha = 1.0f;
		fadeDir = -1;
		bFade = true;
	}
	
	public void FadeOut() {
		alpha = 0.0f;
		fadeDir = 1;
		bFade = true;
	}
	
	public bool bFinished() {
		return bFade == false;
	}
	
	void OnGUI() {
		// OnGUI runs for several events a frame; the fade steps on the repaint only.
		if (bFade && Event.current.type == EventType.Repaint) {
			// With fadeSpeed 2 and a 0.1 s frame, alpha moves 0.2 per repaint, so the fade ends
			// after five repaints.
			alpha += fadeDir * fadeSpeed * Time.deltaTime;
			alpha = Mathf.Clamp01 (alpha);
			alphaColor.a = alpha;
			GUI.depth = drawDepth;
			if (alpha == 1.0f || alpha == 0.0f)
				bFade = false;
		}
		
		GUI.color = alphaColor;
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fadeOutTexture);
	}
}
