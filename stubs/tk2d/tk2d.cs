// Stand-in for the 2D Toolkit plug-in: buttons, text meshes, sprites, sprite animation, camera and font data.
using UnityEngine;

/// <summary>
/// Mimics 2D Toolkit components; every animation clip, unlike 2D Toolkit's looping clips, completes
/// after a fixed 0.25 s and reports clip id 0.
/// </summary>
public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public GameObject targetObject;
	public string messageName = "";

	void Update()
	{
		if (Host.TappedObject != gameObject)
			return;
		if (ButtonPressedEvent != null)
			ButtonPressedEvent(this);
		if (targetObject != null && messageName != "")
			targetObject.SendMessage(messageName);
	}
}

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	public Vector3 scale = Vector3.one;
	string committed;

	// The text on screen: the last committed text (the text it was made with until then).
	public string Shown
	{
		get { return committed ?? text; }
	}

	void Awake()
	{
		if (committed == null)
			committed = text;
	}

	public void Commit()
	{
		committed = text;
	}
}

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : MonoBehaviour
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	const float ClipTime = 0.25f;
	public AnimationCompleteDelegate animationCompleteDelegate { get; set; }
	string clip;
	float left;

	public void Play(string name)
	{
		if (name == clip && left > 0)
			return;
		clip = name;
		left = ClipTime;
	}

	void Update()
	{
		if (left <= 0)
			return;
		left -= Time.deltaTime;
		if (left <= 0 && animationCompleteDelegate != null)
			animationCompleteDelegate(this, 0);
	}
}

public class tk2dCamera : MonoBehaviour
{
}

public class tk2dFontData : MonoBehaviour
{
}
