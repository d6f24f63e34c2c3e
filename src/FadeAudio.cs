/*
 * Lowers the volume linearly to zero over the time given to FadeOut, then stops the source. For
 * example, 0.8 over 2 s falls by 0.4 a second.
 */
using UnityEngine;

public class FadeAudio : MonoBehaviour {
	private float fadeSpeed;
	
	public void FadeOut (float time) {
		fadeSpeed = audio.volume / time;
	}
	
	protected void Update () {
		if (fadeSpeed <= 0) return;
		audio.volume = Mathf.Clamp01(audio.volume - fadeSpeed * Time.deltaTime);
		if (audio.volume <= 0) {
			audio.Stop();
			fadeSpeed = 0;
		}
	}
}
