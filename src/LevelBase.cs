/*
 * Single scene instance that sizes the level border from levelWidth and levelHeight, where each
 * grid unit spans three world units. BuildLevel scales and places the chevron strips, walls and
 * floor edges around the origin. AnimateInLevel builds the border and then drops each piece in
 * from 100 units away with a staggered tween. The level saves its size as width then height
 * separated by a comma, and loading parses both values and rebuilds at once.
 */
using UnityEngine;
using System;
using System.Globalization;

public class LevelBase : Serializable {
	static LevelBase _instance;
	public static LevelBase Instance {
		get { return _instance; }
	}

	public int levelWidth;
	public int levelHeight;

	public Transform chevronsBottom;
	public Transform chevronsTop;
	public Transform chevronsLeft;
	public Transform chevronsRight;

	public Transform edgeBottom;
	public Transform edgeTop;
	public Transform edgeLeft;
	public Transform edgeRight;

	public Transform floorEdgeBottom;
	public Transform floorEdgeRight;
	
	public void Awake () {
		// A second instance destroys its own game object, so the first one stays as Instance.
		if (Instance != null) {
			DestroyImmediate(gameObject);
			return;
		}
		_instance = this;
	}
	
	// remove static instance on application quit, as it stops the object from being fully removed
	public void OnApplicationQuit () {
		_instance = null;
	}
	
	public void AnimateInLevel () {
		BuildLevel();
		TweenInLevel();
	}
	
	public void BuildLevel () {
		AnimateIn.delay = 0;
		
		chevronsBottom.localScale = chevronsTop.localScale = new Vector3(levelWidth * 3, 0.2f, 0.3f);
		chevronsLeft.localScale = chevronsRight.localScale = new Vector3(levelHeight * 3, 0.2f, 0.3f);
		
		// With levelWidth 10 the floor spans 30 units, so the side strips sit at x = ±14.85, which
		// is 0.15 inside each edge.
		chevronsLeft.position = new Vector3(-((levelWidth * 3) / 2f) + .15f, 0.1f, 0);
		chevronsRight.position = new Vector3(((levelWidth * 3) / 2f) - .15f, 0.1f, 0);
		chevronsTop.position = new Vector3(0f, 0.1f, (levelHeight * 3) / 2f - .15f);
		chevronsBottom.position = new Vector3(0f, 0.1f, -((levelHeight * 3) / 2f - .15f));
		
		edgeLeft.localScale = edgeRight.localScale = new Vector3(1f, 18, levelHeight * 3);
		edgeTop.localScale = edgeBottom.localScale = new Vector3(1, 18, levelWidth * 3 + 1);
		
		// Walls sit half a unit beyond the floor edge; with levelWidth 10 that puts them at x =
		// ±15.5.
		edgeLeft.position = new Vector3(-(levelWidth * 3 + 1) / 2f, 1, 0f);
		edgeRight.position = new Vector3((levelWidth * 3 + 1) / 2f, 1, 0f);
		edgeTop.position = new Vector3(-0.5f, 1, (levelHeight * 3 + 1) / 2f);
		edgeBottom.position = new Vector3(-0.5f, 1, -(levelHeight * 3 + 1) / 2f);
		
		floorEdgeBottom.localScale = new Vector3(levelWidth * 3, 8f, 1f);
		floorEdgeRight.localScale = new Vector3(levelHeight * 3, 8f, 1f);
		floorEdgeBottom.position = new Vector3(0f, -4f, -(levelHeight * 3) / 2f);
		floorEdgeRight.position = new Vector3((levelWidth * 3) / 2f, -4f, 0f);
		
		// Sets two texture repeats per world unit on the shared material, so every strip using
		// that material follows.
		chevronsBottom.renderer.sharedMaterial.mainTextureScale = new Vector2(levelWidth * 3 * 2, 1f);
		chevronsLeft.renderer.sharedMaterial.mainTextureScale = new Vector2(levelHeight * 3 * 2, 1f);
	}
	
	public override string GetSerializedData () {
		return levelWidth + "," + levelHeight;
	}
	
	public override void SetSerializedData (string[] data, NumberFormatInfo nfi) {
		// Expects width at index 0 and height at index 1, matching GetSerializedData's order.
		levelWidth = int.Parse(data[0], nfi);
		levelHeight = int.Parse(data[1], nfi);
		BuildLevel();
	}
	
	void TweenInLevel () {
		transform.gameObject.SetActiveRecursively(true);
		
		Transform[] tweenObjects = new Transform[] {
			edgeTop, edgeLeft, floorEdgeBottom, floorEdgeRight, chevronsTop, chevronsRight, chevronsLeft, chevronsBottom
		};
		Vector3[] directions = new Vector3[] {
			Vector3.up, Vector3.up, Vector3.back, Vector3.right, Vector3.up, Vector3.up, Vector3.up, Vector3.up
		};
		for (int i = 0; i < tweenObjects.Length; i++) {
			// Records the built position, shifts the piece 100 units along its direction, then
			// tweens it back. The i/5 delay starts each piece 0.2 seconds after the one before.
			Vector3 destinyPosition = tweenObjects[i].position;
			tweenObjects[i].Translate(directions[i] * 100f);
			iTween.MoveTo(tweenObjects[i].gameObject, iTween.Hash("position", destinyPosition, "time", 2f, "delay", i/5f));
		}
	}
}
