/*
 * Passes animation event calls from this child object to the Enemy on its parent, when one exists.
 */
using UnityEngine;

public class DeerAnimationScript : MonoBehaviour {
	private Enemy deer;
	// Use this for initialization
	void Start () {
		deer = transform.parent.GetComponent<Enemy>();
	}
	
	public void DeerAnimationEvent(int animIndex)
	{
		if(deer != null)
			deer.DeerAnimationEvent(animIndex);
	}
}
