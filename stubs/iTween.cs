// A small working replacement of the iTween tweening library, written from its callers: straight
// moves run in the frame loop, and points on a path of straight legs.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear }
	
	private Vector3 from, to;
	private float duration, elapsed;
	private bool isMoving;
	private string oncomplete;
	private GameObject oncompletetarget;
	
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for(int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}
	
	// Moves over "time" seconds, or at "speed" units a second; a new move replaces the last.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3) args["position"];
		tween.duration = args.Contains("time") ? (float) args["time"] : Vector3.Distance(tween.from, tween.to) / (float) args["speed"];
		tween.elapsed = 0;
		tween.oncomplete = (string) args["oncomplete"];
		tween.oncompletetarget = (GameObject) args["oncompletetarget"] ?? target;
		tween.isMoving = true;
	}
	
	void Update()
	{
		if(!isMoving)
			return;
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		transform.position = from + (to - from) * t;
		if(t >= 1)
		{
			isMoving = false;
			if(oncomplete != null)
				oncompletetarget.SendMessage(oncomplete);
		}
	}
	
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		float left = Mathf.Clamp01(percent) * PathLength(path);
		for(int i = 1; i < path.Length; i++)
		{
			float leg = Vector3.Distance(path[i - 1], path[i]);
			if(left <= leg && leg > 0)
				return path[i - 1] + (path[i] - path[i - 1]) * (left / leg);
			left -= leg;
		}
		return path[path.Length - 1];
	}
	
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}
	
	internal static float PathLength(Vector3[] path)
	{
		float length = 0;
		for(int i = 1; i < path.Length; i++)
			length += Vector3.Distance(path[i - 1], path[i]);
		return length;
	}
}
