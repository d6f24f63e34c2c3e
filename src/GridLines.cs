/*
 * Builds a floor grid of thin lines on 3-unit cells centred on the origin, sized from the level's
 * width and height. The lines are grouped under two parents, so callers can show only the
 * horizontal set, only the vertical set, or neither.
 */
using UnityEngine;

public class GridLines : MonoBehaviour 
{
	public Transform gridLine;
	
	private Transform horizontalLinesParent;
	private Transform verticalLinesParent;
	
	public void Initialise()
	{
		// Destroying the old parents lets Initialise rebuild the grid for a new level size.
		if(horizontalLinesParent != null) Destroy(horizontalLinesParent.gameObject);
		if(verticalLinesParent != null) Destroy(verticalLinesParent.gameObject);
		
		horizontalLinesParent = new GameObject("HorizontalLines").transform;
		horizontalLinesParent.parent = transform;
		verticalLinesParent = new GameObject("VerticalLines").transform;
		verticalLinesParent.parent = transform;
		
		float width = LevelBase.Instance.levelWidth * 3;
		float height = LevelBase.Instance.levelHeight * 3;
		
		for(int x = 0; x < LevelBase.Instance.levelWidth - 1; x++)
		{
			// Lines sit on interior cell borders only: levelWidth 4 gives 3 lines at x -3, 0 and 3
			// inside a grid spanning -6 to 6.
			Vector3 pos = new Vector3(-(LevelBase.Instance.levelWidth - 2) * 3/2.0f + (3 * x),
			                          0.02f, 
			                          -(height)/2.0f);
			                          
			Transform line = (Transform)Instantiate(gridLine, pos, Quaternion.Euler(0, -90, 0));
			
			line.localScale = new Vector3(height, 1, 0.1f);
			line.parent = verticalLinesParent;
		}
		
		for(int y = 0; y < LevelBase.Instance.levelHeight - 1; y++)
		{
			Vector3 pos = new Vector3(-(width)/2.0f, 
			                          0.02f, 
			                          -(LevelBase.Instance.levelHeight - 2) * 3/2.0f + (3 * y));
			                          
			Transform line = (Transform)Instantiate(gridLine, pos, Quaternion.Euler(0,0,0));
			
			line.localScale = new Vector3(width, 1, 0.1f);
			line.parent = horizontalLinesParent;
		}
		
		// Both sets start hidden until an Activate method is called.
		Deactivate();
	}
	
	/// <summary>
	/// Needs Initialise to run first, because it creates the parents.
	/// </summary>
	public void ActivateHorizontal()
	{
		horizontalLinesParent.gameObject.SetActiveRecursively(true);
		verticalLinesParent.gameObject.SetActiveRecursively(false);
	}
	
	public void ActivateVertical()
	{
		horizontalLinesParent.gameObject.SetActiveRecursively(false);
		verticalLinesParent.gameObject.SetActiveRecursively(true);
	}
	
	public void Deactivate()
	{
		verticalLinesParent.gameObject.SetActiveRecursively(false);
		horizontalLinesParent.gameObject.SetActiveRecursively(false);
	}
}
