/*
 * Marks a dot as selected or not and swaps its material to match the flag.
 */
using UnityEngine;

public class DotMarker : MonoBehaviour 
{
	public bool selected;
	
	public Material dotSelected;
	
	public Material dotUnselecetd;

	public void SetSelected(bool selected)
	{
		renderer.material = selected ? dotSelected : dotUnselecetd; 
		this.selected = selected;
	}
}
