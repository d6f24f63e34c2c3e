/*
 * Two seconds after the ragdoll appears, creates the restart prefab as its child.
 */
using UnityEngine;

public class PlayerRagdoll : MonoBehaviour {
	public Transform restartPrefab;
	protected void Start () {
		Invoke("ShowRestart", 2);
	}
	
	protected void ShowRestart(){
		Transform restart = (Transform)Instantiate(restartPrefab);
		restart.parent = transform;
	}
}
