// Stand-in for SmoothFollow of Unity's Standard Assets: a small working replacement written from the game's calls.
// The camera eases to a place behind and above its target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance = 10;
	public float height = 5;
	public float damping = 3;

	protected void Update() {
		if (!target) return;
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
		transform.LookAt(target);
	}
}
