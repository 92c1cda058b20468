using UnityEngine;

/// <summary>
/// The player's weapon script: keeps the kill count and the player's health.
/// </summary>
public class FPS : MonoBehaviour {
	public float health = 100f;
	public float damagePerHit = 10f;
	public int totalKills;
	
	public void SetTotalKills(int kills)
	{
		totalKills = kills;
	}
	
	// One hit from an enemy; at no health the game is over.
	public void DoDamage()
	{
		health -= damagePerHit;
		if(health <= 0)
		{
			health = 0;
			GameConstants.isGameOver = true;
		}
	}
}
