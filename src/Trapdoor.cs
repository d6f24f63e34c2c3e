/*
 * When the player enters the trigger, it enables the colliders, flashes the screen and plays a
 * sound, then Update narrows both door halves along x toward 0.01.
 */
using UnityEngine;

public class Trapdoor : MonoBehaviour {

	public Transform doorLeft, doorRight;
	private bool opening;
	private float openTime;
	public GameObject colliders;

	// Update is called once per frame
	protected void Update () {
		if(opening) {
			if(openTime < 1f) {
				doorLeft.localScale = Vector3.Lerp(Vector3.one,new Vector3(0.01f,1f,1f),openTime);
				doorRight.localScale = Vector3.Lerp(Vector3.one,new Vector3(0.01f,1f,1f),openTime);
				// Four per second, so the Lerp finishes in about 0.25 seconds.
				openTime += Time.deltaTime*4;
			}
		}
	}

	protected void OnTriggerEnter(Collider other) {

		if(other.tag == "Player") {
			colliders.SetActiveRecursively(true);
			Camera.main.GetComponent<SpecialFX>().SplashOfWhite(100);
			openTime = 0f;
			audio.Play();
			opening = true;
		}

	}
}
