using UnityEngine;

/// <summary>
/// The area the enemies are in, on the scene object tagged Area.
/// </summary>
public class Area : MonoBehaviour {
	public enum AreaType
	{
		Zombie, Deer
	}
	
	// In such an area enemies walk their path without waiting for the player to fire.
	public bool zombiePath;
}
