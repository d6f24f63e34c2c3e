/*
 * Builds the title menu. Start blanks the labels and hides both buttons, and one second later
 * Intro shows them with typed labels and a flicker. If a saved-game key exists or
 * forceContinueButton is set, button1 continues and button2 starts a new game; otherwise only
 * button1 shows, as New Game. New Game either switches the player to run mode and jumps to the run
 * level, or slides the menu upward. In the second case, the intro object is spawned and the menu
 * destroyed when the last tween ends.
 */
using UnityEngine;
using System.Collections;

public class IntroMenu : MonoBehaviour {
	public TextMesh button1Label;
	public TextMesh button2Label;
	public IntroMenuButton button1;
	public IntroMenuButton button2;
	public TextMesh titleText;
	public float typeSpeedDelay = 0.04f;
	
	public bool forceContinueButton;
	public Transform introObject;
	
	public bool toRunLevel;
	
	// Use this for initialization
	protected void Start () {
		button1Label.text = string.Empty;
		button2Label.text = string.Empty;
		titleText.text = string.Empty;
	
		button1.gameObject.active = false;
		button2.gameObject.active = false;
		
		// Called by name, so renaming Intro breaks this delayed start.
		Invoke("Intro", 1f);
	}
	
	protected void Intro () {
		// Only the key's presence decides this; its value is never read.
		if (PlayerPrefs.HasKey("GameInProgress") || forceContinueButton) {
			button2.gameObject.active = true;
			button1.gameObject.active = true;
			button1.callback = new IntroMenuButton.OnPress(ContinueGame);
			button2.callback = new IntroMenuButton.OnPress(NewGame);
			StartCoroutine(TypeText(button1Label, "CONTINUE", 0.1f));
			StartCoroutine(TypeText(button2Label, "NEW GAME", 0.2f));
			StartCoroutine(Flicker(button1.gameObject));
			StartCoroutine(Flicker(button2.gameObject));
		} else {
			button2.gameObject.active = false;
			button1.gameObject.active = true;
			button1.callback = new IntroMenuButton.OnPress(NewGame);
			StartCoroutine(TypeText(button1Label, "NEW GAME", 0.1f));
			StartCoroutine(Flicker(button1.gameObject));
		}
		StartCoroutine(TypeText(titleText, "FRAMEWORK", 0.2f));
	}
	
	void ContinueGame () {
		GameManager.Instance.ReloadGame();
	}
	
	void NewGame () {
		
		if (toRunLevel) {
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			player.GetComponent<PlayerControl>().enabled = true;
			player.GetComponent<PlayerControl>().SwitchMode(PlayerControl.Mode.Run);
			
			GameManager.Instance.GotoRunLevel();
		} else {
			GameManager.Instance.introLevel = true;
			iTween.MoveBy(titleText.gameObject, iTween.Hash("y", 100, "easetype", iTween.EaseType.easeInExpo, "time", 1f, "delay", 0f));
			iTween.MoveBy(button1.gameObject, iTween.Hash("y", 100, "easetype", iTween.EaseType.easeInExpo, "time", 1f, "delay", 0f));
			iTween.MoveBy(button1Label.gameObject, iTween.Hash("y", 100, "easetype", iTween.EaseType.easeInExpo, "time", 1f, "delay", 0f));
			iTween.MoveBy(button2.gameObject, iTween.Hash("y", 100, "easetype", iTween.EaseType.easeInExpo, "time", 1f, "delay", 0f));
			// Only this last tween carries the callback. All five share the same time and delay,
			// so every piece has finished moving when DestroyMenu runs.
			iTween.MoveBy(button2Label.gameObject, iTween.Hash("y", 100, "easetype", iTween.EaseType.easeInExpo, "time", 1f, "delay", 0f, 
				"oncomplete", "DestroyMenu", "oncompletetarget", gameObject));
		}
	}
	
	public void DestroyMenu () {
		Instantiate(introObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// Runs while the counter is at most flickerCount. Random.Range with ints excludes its upper
	/// bound, so the object blinks off and on 6 to 8 times.
	/// </summary>
	private IEnumerator Flicker (GameObject flicker) {
		int flickerCount = Random.Range(5, 8);
		int currentFlicker = 0;
		while (currentFlicker <= flickerCount) {
			flicker.active = false;
			yield return new WaitForSeconds(Random.Range(0f, 0.02f));
			flicker.active = true;
			yield return new WaitForSeconds(Random.Range(0.02f, 0.05f));
			currentFlicker++;
		}
	}
	
	/// <summary>
	/// Starts the scroll sound before the initial delay, then reveals one more character of label
	/// every typeSpeedDelay, from empty to full.
	/// </summary>
	private IEnumerator TypeText (TextMesh textMesh, string label, float initialDelay) {
		TextScroll.Instance.StartSound();
		yield return new WaitForSeconds(initialDelay);
		int currentIndex = 0;
		while (currentIndex <= label.Length) {
			textMesh.text = label.Substring(0, currentIndex);
			yield return new WaitForSeconds(typeSpeedDelay);
			currentIndex++;
		}
		TextScroll.Instance.StopSound();
	}
}
