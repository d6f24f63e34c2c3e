/*
 * Hovering tints the button grey and its label black with a rollover sound, and leaving restores
 * them. A click plays a sound and calls whatever callback the menu assigned.
 */
using UnityEngine;

public class IntroMenuButton : MonoBehaviour {

	public AudioClip rollover;
	public AudioClip click;
	
	public OnPress callback; 
	
	public TextMesh label;
	
	protected void OnMouseDown () {
		// Without a callback, a click is silent and does nothing.
		if (callback != null) {
			audio.clip = click;
			audio.Play();
			callback();
		}
	}
	
	protected void OnMouseEnter () {
		audio.clip = rollover;
		audio.Play();
		iTween.ColorTo(gameObject, Color.grey, 0.2f);
		iTween.ColorTo(label.gameObject, Color.black, 0.2f);
	}
	
	protected void OnMouseExit () {
		iTween.ColorTo(gameObject, Color.black, 0.2f);
		iTween.ColorTo(label.gameObject, Color.white, 0.2f);
	}

	public delegate void OnPress ();
}
