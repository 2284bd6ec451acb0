// Stand-in for the iTween library (not in the repository): MoveTo adds an iTween component that moves
// its object over engine time with the easing asked for. Arguments read from the Hashtable: position
// (Vector3 or Transform), x, y, z, islocal, time, speed, delay, easetype, looptype, name, and
// onstart / onupdate / oncomplete (a method name) with their *target (default the moved object) and
// *params, sent with SendMessage. A new move replaces the one running on the same object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInSine, easeOutSine, easeInOutSine,
		easeInCirc, easeOutCirc, easeInOutCirc
	}

	public enum LoopType { none, loop, pingPong }

	public string type;
	public string _name;
	public float time = 1f;
	public float delay;
	public EaseType easeType = EaseType.easeOutQuad;
	public LoopType loopType = LoopType.none;
	public bool isLocal;

	Hashtable args;
	Vector3 from, to;
	float elapsed;
	bool begun;
	bool reverse;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move");
	}

	// Stops (and removes) every iTween on the object.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		foreach (iTween old in target.GetComponents<iTween>()) if (old.type == type) old.Kill();
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		t._name = args["name"] as string;
		t.isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("easetype")) t.easeType = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
		if (args.Contains("looptype")) t.loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
	}

	void Kill()
	{
		enabled = false;
		Destroy(this);
	}

	Vector3 current
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (isLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	// The start and end are taken when the delay is over.
	void Begin()
	{
		begun = true;
		from = to = current;
		object pos = args["position"];
		if (pos is Transform) to = isLocal ? ((Transform)pos).localPosition : ((Transform)pos).position;
		else if (pos is Vector3) to = (Vector3)pos;
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
		if (args.Contains("speed")) time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		Callback("onstart");
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
		}
		if (!begun) Begin();
		elapsed += dt;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = Ease(easeType, reverse ? 1f - t : t);
		current = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		Callback("onupdate");
		if (t < 1f) return;
		if (loopType == LoopType.none)
		{
			Kill();
			Callback("oncomplete");
			return;
		}
		elapsed = 0f;
		if (loopType == LoopType.pingPong) reverse = !reverse;
	}

	void Callback(string key)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (target == null) return;
		object param = args[key + "params"];
		if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType ease, float t)
	{
		if (ease == EaseType.linear) return t;
		int family = ((int)ease - 1) / 3;
		int kind = ((int)ease - 1) % 3;
		if (kind == 0) return EaseIn(family, t);
		if (kind == 1) return 1f - EaseIn(family, 1f - t);
		return t < 0.5f ? EaseIn(family, t * 2f) * 0.5f : 1f - EaseIn(family, 2f - t * 2f) * 0.5f;
	}

	// The "in" curve of a family: quad, cubic, sine, circ.
	static float EaseIn(int family, float t)
	{
		switch (family)
		{
			case 0: return t * t;
			case 1: return t * t * t;
			case 2: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			default: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
		}
	}
}
