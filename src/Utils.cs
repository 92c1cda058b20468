using UnityEngine;

public class Utils {
	// Sizes are in pixels of a 1024 x 768 design screen, scaled to the real one.
	public static float getX(float x)
	{
		return x * Screen.width / 1024f;
	}
	
	public static float getY(float y)
	{
		return y * Screen.height / 768f;
	}
}
