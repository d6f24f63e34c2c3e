using UnityEngine;


// Used to scroll the uv of a material faster on devices with lower
// grunt as opposed to scrolling uv for gameplay
public class ScrollUVOfMaterials : MonoBehaviour 
{
	public Material[] materialsToScroll;
	
	public Vector2[] speeds;
	
	// Update is called once per frame
	protected void Update () {
		
		// speeds must hold at least one entry per material, matched by index.
		for(int x = 0; x < materialsToScroll.Length; x++)
		{
			materialsToScroll[x].mainTextureOffset += speeds[x] * Time.deltaTime;
		}
	}
}
