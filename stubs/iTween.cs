// Stand-in for iTween: MoveTo (to a position, or along a Catmull-Rom path) over frames by time or speed,
// easing, loops, islocal, oncomplete message; Hash and Stop. Also the namespaces of DarkTonic.MasterAudio
// and Fabric (audio middleware that the scripts name in using lines only).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine }
	public enum LoopType { none, pingPong }

	Hashtable args;
	Vector3[] path;
	Vector3 from, to;
	bool isLocal, started, reverse, stopped;
	float time, percentage;
	EaseType easeType;
	LoopType loopType;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Stop(target);
		target.AddComponent<iTween>().args = args;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) { tween.stopped = true; Destroy(tween); }
	}

	float Arg(string key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }

	void Begin()
	{
		started = true;
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		from = Position;
		float length;
		if (args.Contains("path"))
		{
			Vector3[] points = (Vector3[])args["path"];
			if (!args.Contains("movetopath") || (bool)args["movetopath"])
			{
				Vector3[] withStart = new Vector3[points.Length + 1];
				withStart[0] = from;
				points.CopyTo(withStart, 1);
				points = withStart;
			}
			path = new Vector3[points.Length + 2];
			points.CopyTo(path, 1);
			path[0] = path[1] + (path[1] - path[2]);
			path[path.Length - 1] = path[path.Length - 2] + (path[path.Length - 2] - path[path.Length - 3]);
			length = 0;
			Vector3 prev = Interp(0);
			int steps = points.Length * 20;
			for (int i = 1; i <= steps; i++) { Vector3 p = Interp(i / (float)steps); length += Vector3.Distance(prev, p); prev = p; }
		}
		else
		{
			to = (Vector3)args["position"];
			length = Vector3.Distance(from, to);
		}
		time = args.Contains("speed") ? length / Arg("speed", 1f) : Arg("time", 1f);
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	Vector3 Interp(float t)
	{
		int sections = path.Length - 3;
		int i = Math.Min((int)Math.Floor(t * sections), sections - 1);
		float u = t * sections - i;
		Vector3 a = path[i], b = path[i + 1], c = path[i + 2], d = path[i + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	static float Ease(EaseType type, float t)
	{
		return type == EaseType.easeInOutSine ? -0.5f * (MathF.Cos(MathF.PI * t) - 1f) : t;
	}

	void Update()
	{
		if (stopped) return;
		if (!started) Begin();
		percentage = time > 0 ? Math.Min(1f, percentage + Time.deltaTime / time) : 1f;
		float e = Ease(easeType, reverse ? 1f - percentage : percentage);
		Position = path != null ? Interp(e) : Vector3.Lerp(from, to, e);
		if (percentage < 1f) return;
		if (loopType == LoopType.none)
		{
			stopped = true;
			Destroy(this);
			if (args.Contains("oncomplete"))
			{
				GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
				if (args.Contains("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
				else target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			percentage = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
	}
}

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour { }
}

namespace Fabric
{
	public class FabricManager : MonoBehaviour { }
}
