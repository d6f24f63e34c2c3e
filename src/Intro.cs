/*
 * Plays the scripted opening from one coroutine started in Start. It moves the main camera to a
 * target facing the player, types greeting lines on two TypeText objects and plays the player's
 * stand-up animation. It then loads the Intro level asset, animates it in, and hands the camera
 * from AutoOrbit to ChamberCamera while raising its smoothing. Finally it plays the start chamber
 * animation, spawns the controls, starts level 1, drops the player in and destroys itself. The
 * waits between steps set the pacing, so changing one shifts every later step.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {

	public TextMesh introText;
	private float typeSpeedDelay = 0.04f;
	
	public Transform cameraTarget1;
	public bool skipText;
	private PlayerControl player;
	public Transform startChamber;
	
	public TypeText welcome;
	public TypeText welcome2;
	
	// Use this for initialization
	protected void Start () {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
		
		introText.text = string.Empty;
	
		StartCoroutine(IntroSequence());
	}
	
	private IEnumerator IntroSequence () {
		welcome.gameObject.active = false;
		welcome2.gameObject.active = false;
		// Aims the target at the player, so the RotateTo below, which takes this target's
		// rotation, ends facing the player.
		cameraTarget1.LookAt(player.transform);
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", cameraTarget1, "easetype", iTween.EaseType.easeInOutSine, "time", 4f));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", cameraTarget1, "easetype", iTween.EaseType.easeInOutSine, "time", 2f));
		
		yield return new WaitForSeconds(4f);
		
		welcome.gameObject.active = true;
		welcome.StartType("ARISE.");
		Camera.main.gameObject.AddComponent<AutoOrbit>().Initialise(player.transform);
		
		yield return new WaitForSeconds(2f);
		
		player.visual.animation["standup"].speed = 0.6f;
		player.visual.animation.Play("standup");
		
		yield return new WaitForSeconds(3.95f);
		
		player.visual.animation.CrossFade("trooper_idle-1", 0.45f);
		
		yield return new WaitForSeconds(2f);
		
		welcome.StartType("WELCOME TO\nFRAMEWORK...");
		
		yield return new WaitForSeconds(4f);
		
		welcome.StartType("THE RULES\nARE SIMPLE...");
		
		yield return new WaitForSeconds(3f);
		
		welcome.gameObject.active = false;
		welcome2.gameObject.active = true;
		
		welcome2.StartType("STOP RUNNING...\nAND YOU DIE.");
		
		yield return new WaitForSeconds(5f);
		
		welcome2.StartType("HAVE A NICE DAY");
		
		yield return new WaitForSeconds(1f);
		
		welcome2.gameObject.active = false;
		
		LoadSave.Instance.LoadLevel((TextAsset)Resources.Load("Levels/Intro", typeof(TextAsset)));
		LevelBase.Instance.AnimateInLevel();
		
		// AutoOrbit was added at the first greeting. It is disabled here so ChamberCamera alone
		// drives the camera.
		Camera.main.gameObject.GetComponent<AutoOrbit>().enabled = false;
		ChamberCamera chamberCam = Camera.main.gameObject.GetComponent<ChamberCamera>();
		chamberCam.enabled = true;
		chamberCam.smoothing = 0.74f;
		// The step grows by 0.0625 each frame, so smoothing climbs slowly from 0.74 and then
		// speeds up until it passes 6. After the loop it is pinned at exactly 6.
		float smoothingIncrease = 0.1666666666666666666666f;
		float smoothingIteration = 0.0625f;
		while (chamberCam.smoothing < 6f) {
			chamberCam.smoothing += Time.deltaTime * smoothingIncrease;
			smoothingIncrease += smoothingIteration;
			yield return new WaitForEndOfFrame();
		}
		chamberCam.smoothing = 6f;
		
		yield return new WaitForSeconds(2f);
		
		startChamber.animation.Play();
		
		Instantiate(GameManager.Instance.controls);
		
		yield return new WaitForSeconds(0.2f);
		
		GameManager.Instance.StartNewLevel(1);
		player.GetComponent<PlayerControl>().enabled = true;
		player.GetComponent<PlayerControl>().IntroFall();
		
		yield return new WaitForSeconds(2f);
		iTween.MoveBy(startChamber.gameObject, iTween.Hash("y", 25f, "time", 4f, "easetype", iTween.EaseType.easeInOutExpo));
		
		yield return new WaitForSeconds(2f);
		
		// The intro object removes itself once the whole sequence has finished.
		Destroy(gameObject);
	}

	/// <summary>
	/// Waits, then reveals one more character per typeSpeedDelay, from empty to the full label,
	/// with the scroll sound running throughout. A 5-character label takes 6 steps.
	/// </summary>
	private IEnumerator TypeText (TextMesh textMesh, string label, float initialDelay) {
		yield return new WaitForSeconds(initialDelay);
		TextScroll.Instance.StartSound();
		int currentIndex = 0;
		while (currentIndex <= label.Length) {
			textMesh.text = label.Substring(0, currentIndex);
			yield return new WaitForSeconds(typeSpeedDelay);
			currentIndex++;
		}
		TextScroll.Instance.StopSound();
	}
}
