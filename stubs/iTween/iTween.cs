// Stand-in for the iTween plug-in: move, rotate and scale tweens added to the tweened object, run on game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeOutSine, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	public static class Defaults
	{
		public static EaseType easeType = EaseType.easeOutExpo;
		public static float delay = 0f;
		public static LoopType loopType = LoopType.none;
		public static bool isLocal = false;
		public static Space space = Space.Self;
	}

	enum Kind { MoveTo, MoveBy, RotateBy, ScaleBy }

	Kind kind;
	Hashtable args;
	float unit, time, delay, elapsed;
	bool begun, back, stopped, local;
	EaseType ease;
	LoopType loop;
	Vector3 from, to, applied;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo, 1f); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy, 1f); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy, 360f); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy, 1f); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy, 1f); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Halt();
	}

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, float unit)
	{
		// A new tween replaces a running one of the same kind on that object.
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind && old.unit == unit)
				old.Halt();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.unit = unit;
		t.args = args;
		t.delay = args.Contains("delay") ? Num(args["delay"]) : Defaults.delay;
		t.ease = args.Contains("easetype") ? Parse<EaseType>(args["easetype"]) : Defaults.easeType;
		t.loop = args.Contains("looptype") ? Parse<LoopType>(args["looptype"]) : Defaults.loopType;
		// Only Defaults.isLocal chooses local coordinates, and an "islocal" entry in args is not
		// read. iTween takes that entry per call.
		t.local = Defaults.isLocal;
	}

	static float Num(object o)
	{
		return Convert.ToSingle(o);
	}

	static T Parse<T>(object o) where T : struct
	{
		return o is T ? (T)o : (T)Enum.Parse(typeof(T), o.ToString(), true);
	}

	Vector3 Amounts(Vector3 missing)
	{
		return new Vector3(args.Contains("x") ? Num(args["x"]) * unit : missing.x,
			args.Contains("y") ? Num(args["y"]) * unit : missing.y,
			args.Contains("z") ? Num(args["z"]) * unit : missing.z);
	}

	Vector3 Position
	{
		get { return local ? transform.localPosition : transform.position; }
		set
		{
			if (local)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	void Begin()
	{
		begun = true;
		if (kind == Kind.MoveTo)
		{
			from = Position;
			to = Amounts(from);
		}
		else if (kind == Kind.ScaleBy)
		{
			from = transform.localScale;
			Vector3 f = Amounts(Vector3.one);
			to = new Vector3(from.x * f.x, from.y * f.y, from.z * f.z);
		}
		else
		{
			from = Vector3.zero;
			to = Amounts(Vector3.zero);
		}
		if (args.Contains("speed"))
			time = (to - from).magnitude / Num(args["speed"]);
		else
			time = args.Contains("time") ? Num(args["time"]) : 1f;
	}

	void Update()
	{
		if (stopped || args == null)
			return;
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			if (delay > 0)
				return;
		}
		if (!begun)
			Begin();
		elapsed += Time.deltaTime;
		float p = time > 0 ? Math.Min(elapsed / time, 1f) : 1f;
		Apply(Ease(ease, back ? 1f - p : p));
		if (args.Contains("onupdate"))
		{
			// The update message is sent with no argument, whereas iTween passes "onupdateparams"
			// when it is given.
			GameObject target = args["onupdatetarget"] as GameObject;
			(target != null ? target : gameObject).SendMessage((string)args["onupdate"], SendMessageOptions.DontRequireReceiver);
		}
		if (p < 1f || stopped)
			return;
		// The completion message always goes to the tweened object with no argument, since
		// "oncompletetarget" and "oncompleteparams" are not read. iTween sends it to that target
		// with those params.
		if (args.Contains("oncomplete"))
			gameObject.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		if (stopped)
			return;
		elapsed = 0;
		if (loop == LoopType.none)
			Halt();
		else if (loop == LoopType.pingPong)
			back = !back;
	}

	void Apply(float e)
	{
		Vector3 v = from + (to - from) * e;
		if (kind == Kind.MoveTo)
			Position = v;
		else if (kind == Kind.ScaleBy)
			transform.localScale = v;
		else
		{
			// By-tweens add the change since the last frame, so they combine with other motion.
			Vector3 d = v - applied;
			applied = v;
			if (kind == Kind.MoveBy)
				transform.position = transform.position + d;
			else
				transform.eulerAngles = transform.eulerAngles + d;
		}
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			default: return t;
		}
	}
}
