/*
 * Every frame, moves the texture offset to a random point between 0 and 1 on the shared material
 * or on this renderer's own copy.
 */
using UnityEngine;

public class RandomizeMaterialOffset : MonoBehaviour 
{
	public bool shared;
	// Update is called once per frame
	protected void Update () 
	{
		if(shared)
		{
			renderer.sharedMaterial.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f));
		}
		else
		{
			renderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f));
		}
	}
}
