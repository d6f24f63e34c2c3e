/*
 * Tags level objects; path names the resource they reload from.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour {

	public string path;

}
