/*
 * On each enable, switches the renderer off and on 4 to 6 times, each phase lasting 0.01 to 0.07
 * seconds, and ends with it enabled.
 */
using UnityEngine;
using System.Collections;

public class Flicker : MonoBehaviour 
{	
	protected void OnEnable()
	{
		StartCoroutine(DoFlicker());
	}
	
	private IEnumerator DoFlicker()
	{
		int totalFlicker = UnityEngine.Random.Range(4, 7);
		int flickerCount = 0;
		
		while(flickerCount < totalFlicker)
		{
			renderer.enabled = false;
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.07f));
			
			renderer.enabled = true;
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.07f));
			
			flickerCount++;
		}
	}
}
