/*
 * Draws a full-screen white overlay whose alpha, kept between 0 and 1, changes each frame by
 * fadeSpeed; the public methods only set that level and direction. FadeOutWhite(2) starts at full
 * white and clears in 2 s. FadeToWhite raises the current alpha. SplashOfWhite(30) adds 0.3 and
 * then fades at 1 a second.
 */
using UnityEngine;

public class SpecialFX : MonoBehaviour {
	public Texture whiteTexture;
	
	private float whiteAlpha;
	private float fadeSpeed;
	
	public void FlashWhite () {
		FadeOutWhite(1f);
	}
	
	public void FadeOutWhite (float time) {
		whiteAlpha = 1f;
		fadeSpeed = -1f / time;
	}
	
	public void FadeToWhite (float time) {
		fadeSpeed = 1f / time;
	}
	
	public void SplashOfWhite (float amount) {
		whiteAlpha = Mathf.Clamp01(whiteAlpha + amount / 100f);
		fadeSpeed = -1f;
	}
	
	protected void Update () {
		whiteAlpha = Mathf.Clamp01(whiteAlpha + fadeSpeed * Time.deltaTime);
	}
	
	protected void OnGUI () {
		if (whiteAlpha <= 0) return;
		GUI.color = new Color(1f, 1f, 1f, whiteAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		GUI.color = Color.white;
	}
}
