/*
 * Circles the object around a target at 10 degrees a second and keeps it facing that target. The
 * height and distance are the ones it had when Initialise was called, and it does nothing before
 * Initialise.
 */
using UnityEngine;

public class AutoOrbit : MonoBehaviour {
	private float speed = 10f;
	private Transform target;
	private Vector3 offset;
	private float angle;
	
	public void Initialise (Transform orbitTarget) {
		target = orbitTarget;
		offset = transform.position - target.position;
	}
	
	protected void Update () {
		if (target == null) return;
		angle += speed * Time.deltaTime;
		transform.position = target.position + Quaternion.Euler(0, angle, 0) * offset;
		transform.LookAt(target);
	}
}
