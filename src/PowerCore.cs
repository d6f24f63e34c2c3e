/*
 * When the Player-tagged collider enters, the core destroys itself and tells the GameManager.
 */
using UnityEngine;

public class PowerCore : MonoBehaviour {
	protected void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			Destroy(gameObject);
			GameManager.Instance.PowerCoreDestroyed();
		}
	}
}
