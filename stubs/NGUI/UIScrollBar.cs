// Stand-in for NGUI's scroll bar: only its scroll value (0..1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	float value;

	public float scrollValue
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}
