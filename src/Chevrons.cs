/*
 * Tiles the texture twice per unit of x scale and raises its x offset by 4 each second, so the
 * chevrons scroll.
 */
using UnityEngine;

public class Chevrons : MonoBehaviour 
{
	protected void Start()
	{
		renderer.material.mainTextureScale = new Vector2(transform.localScale.x * 2.0f, 1.0f);
	}
	
	protected void Update()
	{
		renderer.material.mainTextureOffset -= new Vector2(-4 * Time.deltaTime, 0);
	}
}
