/*
 * Each time the object is enabled, waits delayedStart seconds, fades the GUITexture alpha from 0
 * up to 0.5, holds for holdTime, fades back to 0, then destroys the whole GameObject if
 * destroyAfter is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(GUITexture))]
public class FadeInOutGUITexture : MonoBehaviour 
{
	
	public float holdTime;
	
	public float fadeTime;
	
	public float delayedStart;
	
	public bool destroyAfter;
	
	protected void OnEnable()
	{
		StartCoroutine(FadeInOut());
	}
	
	private IEnumerator FadeInOut()
	{
		float alpha = 0.0f;
		
		guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
		
		yield return new WaitForSeconds(delayedStart);
		
		// Rate that makes each ramp take fadeTime seconds; for example, fadeTime 2 gives 0.25
		// alpha per second.
		float fadeTimeMulti = 0.5f/fadeTime;
		
		while(alpha < 0.5f)
		{
			alpha += Time.deltaTime * fadeTimeMulti;
			
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(holdTime);
		
		while(alpha > 0.0f)
		{
			alpha -= Time.deltaTime * fadeTimeMulti;
			
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			yield return new WaitForEndOfFrame();
		}
		
		if(destroyAfter)
		{
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	protected void Update () {
	
	}
}
