/*
 * Holds references to a power-level text mesh and a chamber title typer.
 */
using UnityEngine;

public class ChamberText : MonoBehaviour 
{
	public TextMesh powerLevel;
	
	public TypeText chamberTitle;
}
