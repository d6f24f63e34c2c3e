/*
 * Types a new message every 15 to 24 seconds. On level 1 it cycles two greetings in order; on
 * other levels it shows the local time.
 */
using UnityEngine;
using System;

[RequireComponent (typeof(TypeText))]
public class PersonalityText : MonoBehaviour 
{
	TypeText typeText;
	
	float messageChangeTimer;
	float messageChangeTime;
	
	int messageId;
	
	protected void Start()
	{
		messageId = 0;
		
		typeText = GetComponent<TypeText>();
	}
	
	protected void Update()
	{
		// Both values start at 0, so the first message fires on the second frame.
		if(messageChangeTimer > messageChangeTime)
		{
			messageChangeTimer = 0.0f;
			messageChangeTime = UnityEngine.Random.Range(15, 25);
			
			typeText.StartType(GetRandomMessage());
		}
		else
		{
			messageChangeTimer += Time.deltaTime;
		}
	}
	
	private string GetRandomMessage()
	{
		if(GameManager.Instance.currentLevel == 1)
		{
			string[] messages = new string[] { "HELLO...", "HOW ARE\nYOU?"};
			
			string mes = messages[messageId % messages.Length];
			
			messageId++;
			
			return mes;
		}
		else
		{

			System.DateTime now = System.DateTime.Now;
			
			// The hour and minute are not padded, so 9:05 shows as 9:5.
			return "LOCAL TIME :\n" + now.Hour + ":" + now.Minute;
		}
	}
	
}
