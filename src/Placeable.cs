/*
 * Describes a placeable piece: its type, whether it snaps to cell centres or grid lines, a preview
 * offset and a title. MakeFaded switches every renderer under the piece to the game's faded shader
 * with the given alpha.
 */
using UnityEngine;

public class Placeable : MonoBehaviour {
	public enum ObjectType {PlayerTurnUp, PlayerTurnDown, PlayerTurnLeft, PlayerTurnRight, JumpPad3X, JumpPad3XVertical, JumpPad2X, JumpPad2XVertical};
	public ObjectType type;
	public enum Placement {Horizontal, ZLines};
	public Placement placement;
	public Vector3 previewOffset;
	public string title;
	
	public void MakeFaded(float alpha){
		foreach(Renderer fadedRenderer in GetComponentsInChildren<Renderer>()){
			fadedRenderer.material.shader = GameManager.Instance.fadedShader;
			Color color = fadedRenderer.material.color;
			color.a = alpha;
			fadedRenderer.material.color = color;
		}
	}
}
