/*
 * Moves deer with iTween. At start, each entry in deers tweens linearly at speed 2 to the movePos
 * with the same index. startRunning sends every object tagged Deer to a fleePoint chosen by its
 * Enemy's tag index, at speed 10.
 */
using UnityEngine;
using System.Collections;

public class DeerMovementScript : MonoBehaviour {
	public Transform[] deers;
	public Vector3[] movePos;
	public Transform[] fleePoint;
	public bool doAlert = false;
	// Use this for initialization
	void Start () {
		StartCoroutine(startMoving(0));
	}
	
	
	private IEnumerator startMoving(float delay)
	{
		yield return new WaitForSeconds(delay);
		for(int i = 0; i < deers.Length; ++i)
		{
			Transform deer = deers[i];
			deer.GetChild(0).animation.Stop();
			// movePos is read by the same index as deers, so it needs at least as many entries.
			Vector3 pos = movePos[i];
			// Travel time at speed 2. Example: 20 units gives 10 seconds.
			float distance = Vector3.Distance(deer.position, pos);
			float speed = 2;
			float moveTime = distance / speed;
			iTween.MoveTo(deer.gameObject, iTween.Hash("position", pos, "time", moveTime, "easetype", iTween.EaseType.linear));
		}
	}
	
	private void startDeerRunning()
	{
		doAlert = false;
		StartCoroutine(startRunning());
	}
	
	private IEnumerator startRunning()
	{
		yield return new WaitForSeconds(3);
		
		GameObject[] deers = GameObject.FindGameObjectsWithTag("Deer");
		
		foreach(GameObject deer in deers)
		{
			// The Enemy's int field tag picks the flee point, so it must be a valid index into
			// fleePoint.
			Vector3 pos = fleePoint[deer.GetComponent<Enemy>().tag].position;
			float distance = Vector3.Distance(deer.transform.position, pos);
			float speed = 10;
			// At speed 10, a deer 30 units away gets a 3 second tween.
			float moveTime = distance / speed;
			iTween.MoveTo(deer, iTween.Hash("position", pos, "time", moveTime, "easetype", iTween.EaseType.linear, "oncomplete", "gameOver"));
		}
	}
	
	private void gameOver()
	{
		
	}
}
