/*
 * Opening marks the door open and hides its renderer; the collider stays.
 */
using UnityEngine;

public class ExitDoor : MonoBehaviour {
	public bool open;
	
	public void OpenDoor(){
		open = true;
		renderer.enabled = false;
	}
}
