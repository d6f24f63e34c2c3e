/*
 * Draws a jagged line in local space from this object to the target and re-randomises it every
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Lightning : MonoBehaviour 
{
	public int numOfPoints;
	
	public Transform target;
	
	LineRenderer line;
	
	public float noiseStrength;
	
	public float timeOn;
	public float timeOff;
	
	float noiseModifier = 0.0f;
	
	// Use this for initialization
	protected void Start () 
	{
		line = GetComponent<LineRenderer>();
		line.useWorldSpace = false;
		line.SetVertexCount(numOfPoints);
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		transform.LookAt(target);
		
		// Points are spaced evenly along local forward after LookAt: a distance of 10 and 6 points
		// gives 2 units apart. numOfPoints must be at least 2.
		float distAtSub = Vector3.Distance(transform.position, target.position)/(numOfPoints-1);
		
		for(int x = 0; x < numOfPoints; x++)
		{
			// The endpoints are not jittered, so the bolt meets both ends.
			if(x == 0 || x == numOfPoints - 1)
				line.SetPosition(x, Vector3.forward * distAtSub * x);
			else
			{
				line.SetPosition(x, Vector3.forward * (distAtSub * x) + Random.onUnitSphere * noiseStrength);
			}
		}
	
	}
}
