/*
 * Sinks the start marker 20 units over one second, easing in, with a relative iTween move.
 */
using UnityEngine;

public class PlayerStart : MonoBehaviour {
	public void AnimateOut () {
		iTween.MoveBy(gameObject, iTween.Hash("y", -20f, "time", 1f, "easetype", iTween.EaseType.easeInExpo));
	}
}
