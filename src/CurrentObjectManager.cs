/*
 * Drives a preview picker for placeable objects. Activate turns on a preview camera, builds one
 * dot marker per entry in the sibling ObjectPlacement's object list, and forces the first
 * selection. Space cycles through the entries, and a left click places the current one, marks it
 * used and reselects it so it shows faded. Each selection swaps in a fresh preview instance under
 * this transform, switches the grid lines to match its placement type, and starts a noise flash
 * that Update fades back down to a floor alpha. Update and OnGUI do nothing until Activate has set
 * the activated flag and created the arrays they rely on.
 */
using UnityEngine;

public class CurrentObjectManager : MonoBehaviour {
	
	public Camera cam;
	public Rect screenRect;
	public Transform noisePlane;
	
	public TextMesh objectTitle;
	
	public DotMarker dotMarker;
	public Transform dotParent;
	public float dotSpacing = 0.25f;
	
	private ObjectPlacement objectPlacement;
	private DotMarker[] dotMarkers;
	
	private Placeable currentSelection;
	private int currentSelectId;
	private bool[] used;
	
	private bool noiseFlash;
	private float noiseAlpha;
	
	private bool activated;
	
	public Texture overlay;
	public Texture overlayWhite;

	/// <summary>
	/// The preview camera stays off until Activate runs.
	/// </summary>
	protected void Awake () {
		cam.enabled = false;
	}
	
	public void Activate () {
		
		cam.enabled = true;
		activated = true;
		
		objectPlacement = GetComponent<ObjectPlacement>();
		
		int objectLength = objectPlacement.objects.Length;
		// Holds one flag per object entry. A true flag means that entry has been placed, so later
		// selections of it skip NewSelection and show it faded.
		used = new bool[objectLength];
		used.Initialize();
		
		dotMarkers = new DotMarker[objectLength];
		for (int i = 0; i < objectLength; i++) {
			dotMarkers[i] = (DotMarker)Instantiate(dotMarker);
			dotMarkers[i].transform.parent = dotParent;
			// Centres the row of dots on the parent. With 4 objects at spacing 0.25, the x offsets
			// are -0.375, -0.125, 0.125 and 0.375.
			dotMarkers[i].transform.localPosition = new Vector3(-(objectLength / 2f) * dotSpacing + dotSpacing * i + (dotSpacing / 2f), 0f, 0f);
			dotMarkers[i].transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			dotMarkers[i].transform.localScale = Vector3.one;
		}
		
		// Forced, because currentSelectId already starts at 0 and the early return would otherwise
		// skip the setup.
		Select(0, true);
	}
	
	protected void OnGUI () {
		if (!activated) return;
		if (Camera.main.backgroundColor == Color.black) {
			GUI.DrawTexture(new Rect(1f, Screen.height - 189, overlayWhite.width, overlayWhite.height), overlayWhite);
		} else {
			GUI.DrawTexture(new Rect(1f, Screen.height - 189, overlay.width, overlay.height), overlay);
		}
	}
	
	void Select (int selectId, bool force = false) {

		int id = Mathf.Clamp(selectId, 0, objectPlacement.objects.Length - 1);
		// Reselecting the current entry does nothing unless forced, which is how the click handler
		// refreshes it after placing.
		if (id == currentSelectId && !force) return;
		
		audio.Play();
		FlashNoise(0.5f);
		
		currentSelectId = selectId;
		
		foreach (DotMarker m in dotMarkers) {
			m.SetSelected(false);
		}
		objectPlacement.ClearSelection();
		dotMarkers[currentSelectId].SetSelected(true);
		
		// Only one preview instance exists at a time, so the old one is destroyed before the next
		// is built.
		if (currentSelection != null) Object.Destroy(currentSelection.gameObject);
		
		currentSelection = (Placeable)Object.Instantiate(objectPlacement.placeablePrefabs[(int)objectPlacement.objects[currentSelectId]]);
		currentSelection.transform.parent = transform;
		currentSelection.transform.localPosition = currentSelection.previewOffset;
		
		if (currentSelection.placement == Placeable.Placement.Horizontal) {
			GameManager.Instance.gridLines.ActivateHorizontal();
		} else if (currentSelection.placement == Placeable.Placement.ZLines) {
			GameManager.Instance.gridLines.ActivateVertical();
		}
		SetLayerRecursively(currentSelection.gameObject, 13);
		
		if (!used[currentSelectId]) {
			objectPlacement.NewSelection(currentSelectId);
		}
		
		objectTitle.text = currentSelection.title;
		objectTitle.renderer.material.color = used[currentSelectId] ? new Color(1f, 1f, 1f, 0.4f) : Color.white;
		
		if (used[currentSelectId]) {
			GameManager.Instance.gridLines.Deactivate();
			currentSelection.MakeFaded(0.1f);
		}
	}
	
	void FlashNoise (float alpha) {
		noiseFlash = true;
		noiseAlpha = alpha;
		// Sets the shared material, so every renderer using it shows the new tint.
		noisePlane.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, noiseAlpha));
	}
	
	protected void Update () {
		
		if (!activated) return;
		
		cam.pixelRect = screenRect;
		
		if (Input.GetKeyDown(KeyCode.Space)) {
			// Wraps back to the first entry after the last.
			Select((currentSelectId + 1) % objectPlacement.objects.Length);
		}
		
		if (Input.GetMouseButtonDown(0)) {
			objectPlacement.PlaceSelection();
			used[currentSelectId] = true;
			Select(currentSelectId, true);
		}
		
		if (noiseFlash) {
			noisePlane.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, noiseAlpha));
			// Fades at 2 alpha per second, so a 0.5 flash reaches the 0.1 floor after about 0.2
			// seconds; the flash then stops at exactly 0.1.
			noiseAlpha -= Time.deltaTime * 2f;
			if (noiseAlpha < 0.1f) {
				noiseAlpha = 0.1f;
				noisePlane.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, noiseAlpha));
				noiseFlash = false;
			}
		}
	}
	
	// http://answers.unity3d.com/questions/33437/changing-layer-of-a-gameobject-and-all-children.html
	void SetLayerRecursively (GameObject obj, int newLayer) {
		if (null == obj) return;
		
		obj.layer = newLayer;
		
		// Walks every descendant depth first, so the whole preview hierarchy ends up on the same
		// layer.
		foreach (Transform child in obj.transform) {
			if (null == child) continue;
			
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
}
