/*
 * Each frame the camera closes a deltaTime × smoothing share of its remaining gap to the chamber
 * place. With smoothing 5, that is 10 % a frame.
 */
using UnityEngine;

public class ChamberCamera : MonoBehaviour {
	public float smoothing;
	
	protected void Update () {
		Transform target = GameManager.Instance.camChamberPosition;
		transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * smoothing);
		transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime * smoothing);
	}
}
