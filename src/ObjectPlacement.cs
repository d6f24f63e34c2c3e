/*
 * Holds the chamber's list of placeable types, saved as comma-joined enum names, and lets one be
 * picked, dragged under the mouse and put down. NewSelection spawns a copy of the prefab for
 * objects[id] with its collider off. Update keeps that copy on the snapped floor point.
 * PlaceSelection turns the collider on and lets go, while ClearSelection destroys a copy that was
 * never placed.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ObjectPlacement : Serializable {
	public Placeable.ObjectType[] objects;
	public Placeable[] placeablePrefabs;
	
	private Placeable selection;
	
	public override string GetSerializedData () {
		string[] names = new string[objects.Length];
		for (int i = 0; i < objects.Length; i++) {
			names[i] = objects[i].ToString();
		}
		return string.Join(",", names);
	}
	
	/// <summary>
	/// Names must match the enum exactly, case included; any other name throws.
	/// </summary>
	public override void SetSerializedData (string[] data, NumberFormatInfo nfi) {
		objects = new Placeable.ObjectType[data.Length];
		for (int i = 0; i < data.Length; i++) {
			objects[i] = (Placeable.ObjectType)Enum.Parse(typeof(Placeable.ObjectType), data[i]);
		}
	}
	
	public void NewSelection (int id) {
		ClearSelection();
		selection = (Placeable)Instantiate(placeablePrefabs[(int)objects[id]]);
		selection.transform.parent = transform;
		selection.collider.enabled = false;
		FollowMouse();
	}
	
	public void PlaceSelection () {
		if (selection == null) return;
		FollowMouse();
		selection.collider.enabled = true;
		selection = null;
	}
	
	public void ClearSelection () {
		if (selection != null) Destroy(selection.gameObject);
		selection = null;
	}
	
	protected void Update () {
		if (selection != null) FollowMouse();
	}
	
	// the chamber floor under the mouse, snapped to the cell as the player is, or to the grid line beside it
	void FollowMouse () {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// This is where the mouse ray crosses y = 0. For example, origin y 20 and direction y -0.5
		// give a factor of -40, so the point is origin + 40 × direction, at y 0.
		Vector3 floorPoint = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
		// Cells are 3 wide with centres at 1.5 + 3k: x 4 gives round(0.83) = 1, so x is 4.5.
		// ZLines pieces snap x to multiples of 3 instead. z always snaps to multiples of 3.
		float x = Mathf.Round((floorPoint.x - 1.5f) / 3) * 3 + 1.5f;
		if (selection.placement == Placeable.Placement.ZLines) {
			x = Mathf.Round(floorPoint.x / 3) * 3;
		}
		selection.transform.position = new Vector3(x, selection.transform.position.y, Mathf.Round(floorPoint.z / 3) * 3);
	}
}
