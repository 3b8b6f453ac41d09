// Stand-in for the FingerGestures plug-in: one-finger drag events read from Input (mouse button 0 and mousePosition).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
	public static event FingerDragBeginEventHandler OnFingerDragBegin;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerDragEndEventHandler OnFingerDragEnd;
	const float DragThreshold = 5f;
	bool down, dragging;
	Vector2 start, last;

	void Update()
	{
		Vector3 m = Input.mousePosition;
		Vector2 p = new Vector2(m.x, m.y);
		if (Input.GetMouseButton(0))
		{
			if (!down)
			{
				down = true;
				start = last = p;
			}
			else if (!dragging)
			{
				if ((p - start).magnitude >= DragThreshold)
				{
					dragging = true;
					if (OnFingerDragBegin != null)
						OnFingerDragBegin(0, p, start);
				}
			}
			else if (p.x != last.x || p.y != last.y)
			{
				Vector2 d = p - last;
				last = p;
				if (OnFingerDragMove != null)
					OnFingerDragMove(0, p, d);
			}
		}
		else if (down)
		{
			bool was = dragging;
			down = dragging = false;
			if (was && OnFingerDragEnd != null)
				OnFingerDragEnd(0, p);
		}
	}
}
