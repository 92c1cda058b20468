// A small working replacement of the Spline path helper, written from its caller: a steady speed
// along straight legs between the points.
using UnityEngine;

public enum EasingType { Linear }

public class Spline {
	// pathPosition is the fraction of the path's length covered; it grows by maxSpeed units a second.
	public static Vector3 MoveOnPath(Vector3[] pts, Vector3 currentPosition, ref float pathPosition, float maxSpeed, float smoothnessFactor, EasingType ease, bool easeIn, bool easeOut)
	{
		float length = iTween.PathLength(pts);
		if(length > 0)
			pathPosition = Mathf.Clamp01(pathPosition + maxSpeed * Time.deltaTime / length);
		return iTween.PointOnPath(pts, pathPosition);
	}
}
