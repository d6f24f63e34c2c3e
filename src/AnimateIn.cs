/*
 * Drops a level object into place. On Start it is lifted 20 units and iTween eases it back down
 * over one second. The shared delay grows by 0.1 s each time, so objects land one after another.
 */
using UnityEngine;

public class AnimateIn : MonoBehaviour {
	public static float delay;
	
	protected void Start () {
		Vector3 destination = transform.position;
		transform.position += Vector3.up * 20f;
		iTween.MoveTo(gameObject, iTween.Hash("position", destination, "time", 1f, "delay", delay, "easetype", iTween.EaseType.easeInOutSine));
		delay += 0.1f;
	}
	
	public void SkipAnimate () {
		Destroy(this);
	}
}
