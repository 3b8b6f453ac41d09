// Stands in for the Unity engine's Transform: hierarchy, world position without parent scale or rotation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one, le;
		internal Transform parentTransform;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 position
		{
			get { return parentTransform == null ? lp : parentTransform.position + lp; }
			set { lp = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 eulerAngles { get { return le; } set { le = Wrap(value); } }
		public Quaternion rotation { get { return Quaternion.Euler(le); } set { le = Wrap(value.euler); } }
		public Vector3 forward { get { return Turn(le, Vector3.forward); } }
		public Vector3 right { get { return Turn(le, Vector3.right); } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 w = position;
				if (parentTransform != null) parentTransform.kids.Remove(this);
				parentTransform = value;
				if (value != null) value.kids.Add(this);
				position = w;
			}
		}
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
				if ((t = t.kids.Find(k => k.name == part)) == null) return null;
			return t;
		}
		internal IEnumerable<Transform> Tree()
		{
			yield return this;
			foreach (Transform k in kids.ToArray()) foreach (Transform t in k.Tree()) yield return t;
		}

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space space) { if (space == Space.Self) v = Turn(le, v); lp += v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		/// <summary>
		/// Euler angles are added component by component here. Unity instead composes the turn with
		/// the current rotation, so results differ when more than one axis turns.
		/// </summary>
		public void Rotate(Vector3 e) { eulerAngles = le + e; }
		/// <summary>
		/// The space argument is ignored in this stub. Unity turns about world axes when it is
		/// Space.World.
		/// </summary>
		public void Rotate(Vector3 e, Space space) { Rotate(e); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis.normalized * angle); }
		public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			position = point + Spin(position - point, axis.normalized, angle * Mathf.Deg2Rad);
			Rotate(axis, angle);
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target)
		{
			Vector3 d = (target - position).normalized;
			if (d == Vector3.zero) return;
			eulerAngles = new Vector3(-Mathf.Asin(d.y) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
		}

		static Vector3 Wrap(Vector3 e) { return new Vector3(W(e.x), W(e.y), W(e.z)); }
		static float W(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		static Vector3 Spin(Vector3 v, Vector3 k, float a)
		{
			float c = Mathf.Cos(a), s = Mathf.Sin(a);
			return v * c + Vector3.Cross(k, v) * s + k * Vector3.Dot(k, v) * (1 - c);
		}
		// Unity's order: z, then x, then y.
		internal static Vector3 Turn(Vector3 e, Vector3 v)
		{
			v = Spin(v, Vector3.forward, e.z * Mathf.Deg2Rad);
			v = Spin(v, Vector3.right, e.x * Mathf.Deg2Rad);
			return Spin(v, Vector3.up, e.y * Mathf.Deg2Rad);
		}
	}
}
