/*
 * Kills any PlayerControl that enters this trigger, through Kill(10, 5).
 */
using UnityEngine;

public class Killer : MonoBehaviour {
	public void OnTriggerEnter(Collider other){
		PlayerControl player = other.GetComponent<PlayerControl>();
		if(player != null){
			player.Kill(10, 5);
		}
	}
}
