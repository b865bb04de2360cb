// small working replacement of the iTween tweening library: the calls the scripts make, run over frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutCubic, easeOutExpo }

	private string kind;
	private IDictionary args;
	private EaseType ease = EaseType.easeOutExpo;
	private float time = 1, elapsed, lastReal;
	private bool realTime;
	// Start and end of the tweened value (alpha and ValueTo's float in x); applied: the last
	// value written by the relative tweens (MoveBy, RotateBy).
	private Vector3 from, to, applied;

	public static void Init(GameObject target) { MoveBy(target, Vector3.zero, 0); }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "moveto", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "moveby", args); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, "moveby", Hash("amount", amount, "time", time)); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { Launch(target, "rotateby", Hash("amount", amount, "time", time)); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "fadeto", Hash("alpha", alpha, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "valueto", args); }

	private static void Launch(GameObject target, string kind, IDictionary args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.lastReal = Time.realtimeSinceStartup;
	}

	private void Start()
	{
		// Only time, easetype, ignoretimescale and the values for each kind are read; keys the
		// real iTween honours, such as delay or looptype, are ignored.
		if (args.Contains("time")) time = Convert.ToSingle(args["time"]);
		object e = args["easetype"];
		// Only four ease types exist, so a name the real iTween knows, such as easeInOutSine,
		// makes Enum.Parse throw.
		if (e != null) ease = e is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)e) : (EaseType)e;
		realTime = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
		switch (kind) {
		case "moveto": from = transform.position; to = (Vector3)args["position"]; break;
		case "moveby": to = args.Contains("amount") ? (Vector3)args["amount"] : new Vector3(0, Convert.ToSingle(args["y"]), 0); break;
		case "rotateby": to = (Vector3)args["amount"] * 360; break;
		case "fadeto": from.x = renderer.material.color.a; to.x = Convert.ToSingle(args["alpha"]); break;
		case "valueto": from.x = Convert.ToSingle(args["from"]); to.x = Convert.ToSingle(args["to"]); break;
		}
	}

	private void Update()
	{
		elapsed += realTime ? Time.realtimeSinceStartup - lastReal : Time.deltaTime;
		lastReal = Time.realtimeSinceStartup;
		bool done = elapsed >= time;
		float t = done ? 1 : elapsed / time;
		Vector3 v = done ? to : new Vector3(Ease(from.x, to.x, t), Ease(from.y, to.y, t), Ease(from.z, to.z, t));
		switch (kind) {
		case "moveto": transform.position = v; break;
		case "moveby": transform.position += transform.rotation * (v - applied); break;
		case "rotateby": Vector3 d = v - applied; transform.Rotate(d.x, d.y, d.z); break;
		case "fadeto": Color c = renderer.material.color; c.a = v.x; renderer.material.color = c; break;
		}
		applied = v;
		CallBack("onupdate", kind == "valueto" ? (object)v.x : null);
		if (!done)
			return;
		CallBack("oncomplete", args["oncompleteparams"]);
		Destroy(this);
	}

	private float Ease(float a, float b, float t)
	{
		switch (ease) {
		case EaseType.easeInQuad: return a + (b - a) * t * t;
		case EaseType.easeOutCubic: t--; return a + (b - a) * (t * t * t + 1);
		case EaseType.easeOutExpo: return a + (b - a) * (1 - (float)Math.Pow(2, -10 * t));
		default: return a + (b - a) * t;
		}
	}

	// Sends the named message (if one was given) to its target, the tweened object by default.
	private void CallBack(string key, object param)
	{
		string name = args[key] as string;
		if (name == null)
			return;
		GameObject target = args[key + "target"] as GameObject;
		(target != null ? target : gameObject).SendMessage(name, param);
	}
}
