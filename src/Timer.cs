using UnityEngine;

/// <summary>
/// Toggles once each time its duration passes while it runs. Cloned from scene objects tagged
/// Timer and fireTimer.
/// </summary>
public class Timer : MonoBehaviour {
	private float duration;
	private float startTime;
	private bool isRunning;
	
	public void SetTimeDuration(float seconds)
	{
		duration = seconds;
	}
	
	// A running timer keeps running, so this may be called every frame.
	public void StartTimer()
	{
		if(!isRunning)
		{
			isRunning = true;
			startTime = Time.time;
		}
	}
	
	public void Stop()
	{
		isRunning = false;
	}
	
	public bool Toggle()
	{
		if(isRunning && Time.time - startTime >= duration)
		{
			startTime = Time.time;
			return true;
		}
		return false;
	}
}
