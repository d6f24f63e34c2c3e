// Stand-in for the iTween plug-in: a small working replacement written from the game's calls. Each tween is an
// iTween component on the object it moves, run over game time; when done it sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Holds only three of iTween's ease types, so any other ease the game asked for would not be
	/// recognised.
	/// </summary>
	public enum EaseType { easeInExpo, easeInOutSine, easeInOutExpo }

	Hashtable args;
	float startTime, duration;
	bool begun;
	Vector3 fromPosition, toPosition;
	Quaternion fromRotation, toRotation;
	Color fromColor, toColor;
	string kind;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "MoveTo"); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "MoveBy"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "RotateTo"); }
	public static void ColorTo(GameObject target, Color color, float time) {
		Launch(target, Hash("color", color, "time", time), "ColorTo");
	}

	static void Launch(GameObject target, Hashtable args, string kind) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.kind = kind;
		tween.startTime = Time.time + Number(args, "delay", 0);
		tween.duration = Number(args, "time", 1);
	}

	static float Number(Hashtable args, string key, float fallback) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	// the end values are read when the delay is over, as iTween does
	void Begin() {
		begun = true;
		fromPosition = toPosition = transform.position;
		fromRotation = toRotation = transform.rotation;
		if (kind == "MoveTo") {
			object position = args["position"];
			toPosition = position is Transform ? ((Transform)position).position : (Vector3)position;
		} else if (kind == "MoveBy") {
			toPosition += new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
		} else if (kind == "RotateTo") {
			toRotation = ((Transform)args["rotation"]).rotation;
		} else {
			fromColor = renderer.material.color;
			toColor = (Color)args["color"];
		}
	}

	protected void Update() {
		if (Time.time < startTime - 1e-4f) return;
		if (!begun) Begin();
		float t = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - startTime) / duration + 1e-4f), eased = Ease(t);
		if (kind == "ColorTo") {
			renderer.material.color = Color.Lerp(fromColor, toColor, eased);
		} else if (kind == "RotateTo") {
			transform.rotation = Quaternion.Slerp(fromRotation, toRotation, eased);
		} else {
			transform.position = fromPosition + (toPosition - fromPosition) * eased;
		}
		if (t < 1) return;
		Destroy(this);
		if (args.Contains("oncomplete")) {
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"]);
		}
	}

	float Ease(float t) {
		// With no easetype given, this stub moves linearly, whereas iTween falls back to its
		// default ease, easeOutExpo.
		if (!args.Contains("easetype")) return t;
		switch ((EaseType)args["easetype"]) {
		case EaseType.easeInExpo:
			return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
		case EaseType.easeInOutSine:
			return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
		case EaseType.easeInOutExpo:
			if (t == 0 || t == 1) return t;
			return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
		}
		return t;
	}
}
