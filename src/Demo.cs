/*
 * Draws a background texture and a button texture in each GUI pass, with positions and sizes
 * passed through Utils.getX and getY.
 */
using UnityEngine;

public class Demo : MonoBehaviour {
	public Texture2D background;
	public Texture2D button;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
		GUI.DrawTexture(new Rect(0.0f, 0.0f, Utils.getX(background.width), Utils.getY(background.height)), background);
		
		GUI.DrawTexture(new Rect(Utils.getX(80.0f), 0.0f, Utils.getX(button.width), Utils.getY(button.height)), button);
	}
}
