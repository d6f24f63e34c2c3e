/*
 * Reveals finalText one character every 0.02 seconds, either on enable or when StartType sets new
 * text. The text scroll sound plays while it types.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class TypeText : MonoBehaviour 
{
	public string finalText;
	
	protected void OnEnable()
	{
		StartCoroutine(Type());
	}
	
	public void StartType(string txt)
	{
		if(TextScroll.Instance)
		{
			TextScroll.Instance.StartSound();
		}
		
		finalText = txt;
		
		StartCoroutine(Type());
	}
	
	private IEnumerator Type()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		
		int currentIndex = 0;
		
		while(currentIndex < finalText.Length)
		{
			// The substring starts empty, so a 5-letter word takes about 0.1 seconds before the
			// full text is set.
			textMesh.text = finalText.Substring(0, currentIndex);
			
			yield return new WaitForSeconds(0.02f);
			
			currentIndex++;
		}
		
		if(TextScroll.Instance)
		{
			TextScroll.Instance.StopSound();
		}
		
		textMesh.text = finalText;
	}

}
