/*
 * Keeps one global turning direction and restyles shared materials and transforms whenever it
 * changes. The enum values -1 and 1 are used as signs: Update scrolls each listed texture offset
 * by speed times that sign, and RefreshVisuals flips the x scale of listed transforms.
 * RefreshVisuals also swaps textures and colors. ToggleDirection and SetDirection both refresh the
 * visuals immediately, and Start applies AntiClockwise once. The two serializable classes are
 * inspector entries for the scroll and texture-swap lists.
 */
using UnityEngine;

public class GlobalDirectionManager : MonoBehaviour {
	private static GlobalDirectionManager _instance;
	public static GlobalDirectionManager Instance { get { return _instance; } }
	/// <summary>
	/// Casts to int give a sign: for example, PlayerControl turns at an Edge by -90 * 1 = -90
	/// degrees in AntiClockwise and +90 in Clockwise.
	/// </summary>
	public enum Direction {Clockwise = -1, AntiClockwise = 1};
	[HideInInspector]
	public Direction direction;
	
	public Color antiClockwiseColor, clockwiseColor;
	
	public Material[] directionColorBasedMaterials;
	public Material[] invertedColorBasedMaterials;
	public ScrollableMaterial[] scrollableMaterials;
	public DirectionBasedMaterial[] directionTextureBasedMaterials;
	public Transform[] directionBasedXScale;
	
	public void Awake () {
		if (Instance != null) {
			DestroyImmediate(gameObject);
			return;
		}
		
		_instance = this;
	}
	
	public void OnApplicationQuit() {
		_instance = null;
	}
	
	protected void Start(){
		SetDirection(Direction.AntiClockwise);
	}
	
	protected void Update () {
		foreach(ScrollableMaterial sm in scrollableMaterials){
			// Reversing direction reverses the scroll without changing its speed.
			sm.material.mainTextureOffset += sm.speed * Time.deltaTime * (int)direction;
		}
	}
	
	
	public void ToggleDirection(){
		if(direction == Direction.Clockwise){
			direction = Direction.AntiClockwise;
		} else { 
			direction = Direction.Clockwise;
		}
		RefreshVisuals();
	}
	
	public void SetDirection(Direction newDirection){
		direction = newDirection;
		RefreshVisuals();
	}
	
	private void RefreshVisuals(){
		foreach(DirectionBasedMaterial dm in directionTextureBasedMaterials){
			dm.material.SetTexture(dm.textureName, direction == Direction.AntiClockwise ? dm.antiClockwiseTexture : dm.clockwiseTexture);
		}
		
		foreach(Material mat in directionColorBasedMaterials){
			// _Color is tried first and _TintColor second; a material with neither is left
			// unchanged.
			if(mat.HasProperty("_Color"))
				mat.color = direction == Direction.AntiClockwise ? antiClockwiseColor : clockwiseColor;
			else if(mat.HasProperty("_TintColor"))
				mat.SetColor("_TintColor", direction == Direction.AntiClockwise ? antiClockwiseColor : clockwiseColor);
		}
		
		// These materials get the opposite color of the direction list, so the two sets always
		// swap colors on a toggle.
		foreach(Material mat in invertedColorBasedMaterials){
			if(mat.HasProperty("_Color"))
				mat.color = direction == Direction.AntiClockwise ? clockwiseColor : antiClockwiseColor;
			else if(mat.HasProperty("_TintColor"))
				mat.SetColor("_TintColor", direction == Direction.AntiClockwise ? clockwiseColor : antiClockwiseColor);
		}
		
		foreach(Transform trans in directionBasedXScale){
			if(trans != null){
				// The absolute value makes the sign depend only on the direction, so calling this
				// twice never flips a transform back.
				trans.localScale = new Vector3(Mathf.Abs(trans.localScale.x) * (int)direction, trans.localScale.y, trans.localScale.z);
			}
		}
	}
}

[System.Serializable]
public class ScrollableMaterial {
	public Material material;
	public Vector2 speed;
}



[System.Serializable]
public class DirectionBasedMaterial {
	public Material material;
	public string textureName;
	public Texture2D antiClockwiseTexture;
	public Texture2D clockwiseTexture;
}
