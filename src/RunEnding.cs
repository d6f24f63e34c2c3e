/*
 * When the player enters the trigger, fades to white and ends the run phase; on the last level it
 * also removes the floor generator and goes to the ending.
 */
using UnityEngine;

public class RunEnding : MonoBehaviour 
{
	protected void OnTriggerEnter(Collider other)
	{
		if(other.collider.tag == "Player")
		{	
			if(GameManager.Instance.currentLevel == GameManager.Instance.totalLevels)
			{
				FloorGenerator generator = (FloorGenerator)FindObjectOfType(typeof(FloorGenerator));
				Destroy(generator.gameObject);
				
				Camera.main.GetComponent<SpecialFX>().FadeToWhite(1.0f);
				
				GameManager.Instance.ToEnding();
			}
			else
			{
				Camera.main.GetComponent<SpecialFX>().FadeToWhite(1.0f);
				
				GameManager.Instance.EndOfRunPhase();
			}
		}
	}
}
