using UnityEngine;

public class DeerAnimator : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Kinematic so physics never moves the deer; only scripts and animation do.
		gameObject.rigidbody.isKinematic = true;
	}
	// Update is called once per frame
	void Update () 
	{	
	}
}
