/*
 * At start, puts the floor at the origin and the four walls at half the level size in world units;
 * for example, levelHeight 10 places the top wall at z 15. It reads LevelBase.Instance, which must
 * already exist.
 */
using UnityEngine;

public class PositionParticleColliders : MonoBehaviour {
	public Transform topWall;
	public Transform bottomWall;
	public Transform floorPlane;
	public Transform leftWall;
	public Transform rightWall;
	
	// Use this for initialization
	protected void Start () {
		floorPlane.position = Vector3.zero;
		topWall.position = new Vector3(0f, 0f, LevelBase.Instance.levelHeight * 1.5f);
		bottomWall.position = new Vector3(0f, 0f, -LevelBase.Instance.levelHeight * 1.5f);
		leftWall.position = new Vector3(-LevelBase.Instance.levelWidth * 1.5f, 0f, 0f);
		rightWall.position = new Vector3(LevelBase.Instance.levelWidth * 1.5f, 0f, 0f);
	}
}
