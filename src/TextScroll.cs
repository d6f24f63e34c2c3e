/*
 * Keeps the last awakened instance in a static, so other code reaches its AudioSource through
 * Instance to start and stop it. Quitting clears the static.
 */
using UnityEngine;

public class TextScroll : MonoBehaviour {
	private static TextScroll _instance;
	public static TextScroll Instance { get { return _instance; } }
	
	public void Awake () {
		_instance = this;
	}
	
	public void OnApplicationQuit () {
		_instance = null;
	}
	
	public void StartSound () {
		audio.Play();
	}
	
	public void StopSound () {
		audio.Stop();
	}
}
