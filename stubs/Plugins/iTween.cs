// Stand-in for the iTween plug-in: argument tables, a camera fade that only keeps its amount
// (nothing is drawn), and paths that follow a smooth curve through their nodes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeInOutSine }

	static float fadeFrom, fadeTo, fadeStart, fadeTime;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd count of arguments drops the last one silently here, while iTween logs an error
		// and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>How dark the camera fade is now: 0 clear, 1 black.</summary>
	public static float CameraFadeAmount()
	{
		float t = fadeTime <= 0 ? 1 : Mathf.Clamp((Time.time - fadeStart) / fadeTime, 0, 1);
		return Mathf.Lerp(fadeFrom, fadeTo, t);
	}

	static void Fade(float from, float to, Hashtable args)
	{
		fadeFrom = from;
		fadeTo = to;
		fadeStart = Time.time;
		fadeTime = System.Convert.ToSingle(args["time"]);
	}

	public static void CameraFadeAdd() { Fade(0, 0, Hash("time", 0f)); }
	public static void CameraFadeTo(Hashtable args) { Fade(CameraFadeAmount(), System.Convert.ToSingle(args["amount"]), args); }
	public static void CameraFadeFrom(Hashtable args) { Fade(System.Convert.ToSingle(args["amount"]), 0, args); }

	// Catmull-Rom curve through the nodes, the end nodes repeated.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int sections = path.Length - 1;
		percent = Mathf.Clamp(percent, 0, 1);
		int i = Mathf.CeilToInt(percent * sections) - 1;
		if (i < 0) i = 0;
		float u = percent * sections - i;
		// Repeating the end nodes here differs from iTween, which extrapolates a control point
		// past each end, so positions near the ends, and PathLength, can differ slightly.
		Vector3 a = path[i > 0 ? i - 1 : 0], b = path[i], c = path[i + 1], d = path[i + 2 < path.Length ? i + 2 : i + 1];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u) + b;
	}

	public static float PathLength(Vector3[] path)
	{
		float length = 0;
		Vector3 previous = PointOnPath(path, 0);
		int samples = path.Length * 20;
		for (int i = 1; i <= samples; i++)
		{
			Vector3 point = PointOnPath(path, i / (float)samples);
			length += (point - previous).magnitude;
			previous = point;
		}
		return length;
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in (iTweenPath[])FindObjectsOfType(typeof(iTweenPath)))
			if (path.pathName == requestedName) return path.nodes.ToArray();
		return null;
	}
}
