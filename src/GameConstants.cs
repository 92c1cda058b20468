using UnityEngine;

/// <summary>
/// Settings and flags shared by the scripts.
/// </summary>
public class GameConstants {
	// The scene object that carries the player's FPS script.
	public static string SelectedWeaponName = "Weapon";
	// The health one body shot takes.
	public static float SelectedWeaponKillPower = 2f;
	// Starts from the count that Enemy.HitMe saves.
	public static int totalKills = PlayerPrefs.GetInt("TotalKills");
	public static bool isFireEnabled = true;
	public static bool isGamePaused = false;
	public static bool isGameOver = false;
	public static bool isShowingObjective = false;
	public static bool isSlowMotionBullet = false;
	public static bool wasHeadShot = false;
}
