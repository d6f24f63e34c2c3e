/*
 * Runs the game flow between chamber levels and run levels, and saves progress in PlayerPrefs.
 * Start either shows the intro menu or, when straightToGame is set, drops straight into a chamber
 * or a run level. A chamber is entered through LoadNextLevel, which loads the level asset and
 * later calls StartNewLevel. PowerCoreDestroyed counts cores down until the exit door opens,
 * GotoRunLevel swaps in the run version of the level, and EndOfRunPhase goes back through EndRun
 * to the next chamber. The levelPlaying flag keeps Restart from acting while one of these
 * transition coroutines runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	private static GameManager _instance;
	public enum Mode {Chamber, Run};
	public Mode mode;
	/// <summary>
	/// Inspector switches read once in Start: skip the menu, and with startAsRunLevel also begin
	/// directly in run mode.
	/// </summary>
	public bool straightToGame;
	public bool startAsRunLevel;
	public AudioClip transitionToLevel;
	public AudioClip transitionToRun;
	
	
	public Shader fadedShader;
	
	public GridLines gridLines;
	public PlayerControl playerControl;
	public Transform introMenu;
	
	public Light mainLight;
	public GameObject background;
	
	public Transform controls;
	public ChamberText chamberText;
	
	public Transform playerPrefab;
	
	/// <summary>
	/// Cores still standing and the count found by StartNewLevel; their ratio sets the ten-block
	/// power bar.
	/// </summary>
	private int powerCores;
	private int totalPowerCores;
	
	private ExitDoor exitDoor;
	
	public static GameManager Instance { get { return _instance; } }
	
	public int currentLevel;
	public int totalLevels;
	public bool introLevel;
	
	public Transform camMenuPosition;
	public Transform camChamberPosition;
	
	public Transform endRunPhaseObject;
	
	/// <summary>
	/// Cleared by EndRun and LoadNextLevel, so pressing R does nothing until StartNewLevel or
	/// GotoRunLevel sets it again.
	/// </summary>
	private bool levelPlaying;
	
	public FadeAudio music;
	
	/// <summary>
	/// The first GameManager to wake keeps the static reference; any later one destroys its own
	/// GameObject at once.
	/// </summary>
	public void Awake () {
		if (Instance != null) {
			DestroyImmediate(gameObject);
			return;
		}
		
		_instance = this;
	}
	
	/// <summary>
	/// Clears the static reference so a later Awake does not find a stale instance.
	/// </summary>
	public void OnApplicationQuit() {
		_instance = null;
	}
	
	protected void Start() {
		if(straightToGame){
			// Removes every AnimateIn component so that none of them runs when play starts
			// immediately.
			foreach(AnimateIn animateIn in FindObjectsOfType(typeof(AnimateIn))){
				Destroy(animateIn);
			}
			playerControl.enabled = true;
			PlayerStart playerStart = (PlayerStart)FindObjectOfType(typeof(PlayerStart));
			if(playerStart != null){
				playerControl.transform.position = playerStart.transform.position;
				playerControl.transform.rotation = playerStart.transform.rotation;
			}
			if(startAsRunLevel){
				levelPlaying = true;
				// Repeats the scene setup of GotoRunLevel, but without loading a level file or
				// saving progress.
				Camera.main.transform.position = camChamberPosition.position;
				Camera.main.transform.rotation = camChamberPosition.rotation;
				chamberText.gameObject.SetActiveRecursively(false);
				RenderSettings.fog = true;
				GlobalDirectionManager.Instance.SetDirection(GlobalDirectionManager.Direction.AntiClockwise);
				Camera.main.GetComponent<ChamberCamera>().enabled = false;
				Camera.main.GetComponent<SmoothFollow>().enabled = true;
				playerControl.transform.position = new Vector3(0,2,5);
				playerControl.SwitchMode(PlayerControl.Mode.Run);
				playerControl.transform.rotation = Quaternion.identity;
				Camera.main.GetComponent<SpecialFX>().FlashWhite();
				Camera.main.backgroundColor = Color.white;
			} else {
				playerControl.IntroFall();
				StartNewLevel(1);
				Camera.main.gameObject.GetComponent<ChamberCamera>().enabled = true;
				Camera.main.gameObject.GetComponent<ChamberCamera>().smoothing = 6;
			}
		} else {
			// Menu path: unloads any level and placed objects before the menu is created.
			LoadSave.Instance.ClearLevel();
			ClearPlaceables();
			Instantiate (introMenu);
		}
	}
	
	public void StartNewLevel(int levelNum){
		levelPlaying = true;
		currentLevel = levelNum;
		// Cores are counted from the objects present now, so the level must already be loaded when
		// this runs.
		totalPowerCores = FindObjectsOfType(typeof(PowerCore)).Length;
		gridLines.Initialise ();
		CurrentObjectManager com = (CurrentObjectManager)FindObjectOfType(typeof(CurrentObjectManager));
		com.Activate ();
		powerCores = totalPowerCores;
		// The chamber title is placed using LevelBase's levelHeight, then its text and sound are
		// restarted.
		chamberText.transform.position = new Vector3(-5.709504f, 5.643264f, LevelBase.Instance.levelHeight*3/2f - .01f);
		chamberText.chamberTitle.finalText = "CHAMBER " + levelNum;
		chamberText.gameObject.SetActiveRecursively(true);
		chamberText.audio.Play();
		exitDoor = (ExitDoor)FindObjectOfType(typeof(ExitDoor));
	}
	
	public void PowerCoreDestroyed(){
		powerCores--;
		// The bar shows remaining cores as a share of ten. For example, with 10 cores and 3
		// destroyed, 7/10*10 gives 7 dashes; with 3 cores and 1 destroyed, 2/3*10 = 6.67 rounds to
		// 7.
		int numBlocks = Mathf.RoundToInt(((float)powerCores / totalPowerCores)*10);
		chamberText.powerLevel.text = "";
		chamberText.powerLevel.text = chamberText.powerLevel.text.PadLeft(numBlocks, '-');
		// The door opens once the bar rounds to zero; with more than 20 cores this can happen
		// while one core still stands, e.g. 1/21*10 = 0.48 rounds to 0.
		if(numBlocks <= 0){
			exitDoor.OpenDoor();
			Camera.main.backgroundColor = Color.black;
			background.active = false;
		}
	}
	
	public void GotoRunLevel(){
		// These keys are what ReloadGame reads back; runLevel 1 marks that the run version was
		// reached.
		PlayerPrefs.SetString("GameInProgress", "true");
		PlayerPrefs.SetInt("levelNum", currentLevel);
		PlayerPrefs.SetInt ("runLevel", 1);
		mode = Mode.Run;
		audio.clip = transitionToRun;
		audio.Play ();
		LoadSave.Instance.ClearLevel();
		ClearPlaceables();
		chamberText.gameObject.SetActiveRecursively(false);
		RenderSettings.fog = true;
		GlobalDirectionManager.Instance.SetDirection(GlobalDirectionManager.Direction.AntiClockwise);
		Camera.main.GetComponent<ChamberCamera>().enabled = false;
		Camera.main.GetComponent<SmoothFollow>().enabled = true;
		// The run version is a separate text asset, e.g. level 3 loads "Levels/Level3run".
		LoadSave.Instance.LoadLevel((TextAsset)Resources.Load("Levels/Level"+currentLevel+"run", typeof(TextAsset)));
		playerControl.transform.position = new Vector3(0,2,5);
		playerControl.SwitchMode(PlayerControl.Mode.Run);
		playerControl.transform.rotation = Quaternion.identity;
		Camera.main.GetComponent<SpecialFX>().FlashWhite();
		Camera.main.backgroundColor = Color.white;
		levelPlaying = true;
	}
	
	private void ClearPlaceables (){
		// Destroys the whole GameObject of every Placeable, not only the component.
		foreach(Placeable placeable in FindObjectsOfType(typeof(Placeable))){
			Destroy(placeable.gameObject);
		}
	}
	
	public void Restart () {
		if(!levelPlaying) return;
		introLevel = false;
		GlobalDirectionManager.Instance.SetDirection(GlobalDirectionManager.Direction.AntiClockwise);
		// The level is reloaded before the player is respawned, so the player is placed in the
		// fresh layout.
		LoadSave.Instance.ReloadLevel();
		Camera.main.backgroundColor = Color.white;
		background.active = true;
		SpawnNewPlayer();
		// Chamber mode replays the intro fall from PlayerStart and restarts the core count; run
		// mode only puts the player back at the run start point.
		if(mode == Mode.Chamber){
			Camera.main.GetComponent<SpecialFX>().FadeOutWhite(0.25f);
			foreach(AnimateIn animateIn in FindObjectsOfType(typeof(AnimateIn))){
				animateIn.SkipAnimate();
			}
			PlayerStart playerStart = (PlayerStart)FindObjectOfType(typeof(PlayerStart));
			playerStart.AnimateOut();
			playerControl.SwitchMode(PlayerControl.Mode.Chamber);
			playerControl.transform.position = playerStart.transform.position;
			playerControl.transform.rotation = playerStart.transform.rotation;
			playerControl.IntroFall();
			StartNewLevel(currentLevel);
		} else {
			playerControl.transform.position = new Vector3(0,2,5);
			playerControl.SwitchMode(PlayerControl.Mode.Run);
			playerControl.transform.rotation = Quaternion.identity;
			Camera.main.GetComponent<SpecialFX>().FlashWhite();
		}
	}
	
	private void SpawnNewPlayer(){
		// Kill destroys the player, and Unity's null check then treats the reference as null, so a
		// new player is spawned and the camera is pointed at it.
		if(playerControl == null){
			Transform playerRef = (Transform)Instantiate(playerPrefab);
			playerControl = playerRef.GetComponent<PlayerControl>();
			Camera.main.GetComponent<SmoothFollow>().target = playerRef;
			playerControl.enabled = true;
			playerControl.visual.animation.Play("trooper_fallingIdle");
		} else {
			// A living player keeps its state except that its coroutines, such as Landing, are
			// stopped.
			playerControl.Reset();
		}
	}
	
	public void Update () {
		if(Input.GetKeyDown(KeyCode.R)){
			 Restart ();
		}
	}
	
	public void EndOfRunPhase(){
		StartCoroutine(EndRun());
	}
	
	public void ReloadGame(){
		Camera.main.gameObject.transform.position = camChamberPosition.position;
		Camera.main.gameObject.transform.rotation = camChamberPosition.rotation;
		// For chambers the saved number is reduced by one because LoadNextLevel adds one, e.g.
		// saved levelNum 4 gives 3, then 4 is loaded.
		bool wasInRun = PlayerPrefs.GetInt("runLevel") == 1;
		introLevel = false;
		if(wasInRun){
			currentLevel = PlayerPrefs.GetInt("levelNum");
			playerControl.enabled = true;
			GotoRunLevel();
		} else {
			currentLevel = PlayerPrefs.GetInt("levelNum") - 1;
			StartCoroutine(LoadNextLevel());
			// The player is parked far away while the level animates in, until LoadNextLevel moves
			// it to PlayerStart.
			playerControl.transform.position = new Vector3(-1000,-100,0);
			playerControl.enabled = true;
			Camera.main.gameObject.GetComponent<ChamberCamera>().enabled = true;
			Camera.main.gameObject.GetComponent<ChamberCamera>().smoothing = 6;
		}
	}
	
	/// <summary>
	/// Timeline: play the transition sound, wait 1 s, clear the run level, show the end-of-run
	/// object for 4 s, then start the next chamber.
	/// </summary>
	private IEnumerator EndRun(){
		levelPlaying = false;
		Camera.main.GetComponent<SmoothFollow>().enabled = false;
		audio.clip = transitionToLevel;
		audio.Play ();
		yield return new WaitForSeconds(1);
		LoadSave.Instance.ClearLevel();
		ClearPlaceables();
		RenderSettings.fog = false;
		Camera.main.transform.position = camChamberPosition.position;
		Camera.main.transform.rotation = camChamberPosition.rotation;
		Camera.main.GetComponent<SpecialFX>().FadeOutWhite(1);
		Transform endRunPhase = (Transform)Instantiate (endRunPhaseObject);
		yield return new WaitForSeconds(4);
		Destroy(endRunPhase.gameObject);
		StartCoroutine(LoadNextLevel());
	}
	
	/// <summary>
	/// Timeline: save progress, load and animate in the chamber, wait 8 s, start it and drop the
	/// player at PlayerStart, then after 3 s animate the start marker away.
	/// </summary>
	private IEnumerator LoadNextLevel(){
		levelPlaying = false;
		currentLevel++;
		PlayerPrefs.SetString("GameInProgress", "true");
		PlayerPrefs.SetInt ("levelNum", currentLevel);
		PlayerPrefs.SetInt ("runLevel", 0);
		mode = Mode.Chamber;
		LoadSave.Instance.LoadLevel((TextAsset)Resources.Load("Levels/Level"+currentLevel, typeof(TextAsset)));
		LevelBase.Instance.AnimateInLevel();
		yield return new WaitForSeconds(8);
		StartNewLevel(currentLevel);
		PlayerStart playerStart = (PlayerStart)FindObjectOfType(typeof(PlayerStart));
		playerControl.SwitchMode(PlayerControl.Mode.Chamber);
		playerControl.transform.position = playerStart.transform.position;
		playerControl.transform.rotation = playerStart.transform.rotation;
		playerControl.IntroFall();
		Camera.main.GetComponent<ChamberCamera>().enabled = true;
		Camera.main.GetComponent<ChamberCamera>().smoothing = 6;
		yield return new WaitForSeconds(3);
		if(playerStart != null){
			playerStart.AnimateOut();
		}
	}
	public void ToEnding(){
		StartCoroutine (ShowEnding());
	}
	/// <summary>
	/// Waits 1 s, fades the music over 2 s, waits 3 s, then loads scene index 1.
	/// </summary>
	private IEnumerator ShowEnding(){
		yield return new WaitForSeconds(1);
		music.FadeOut(2f);
		yield return new WaitForSeconds(3);
		Application.LoadLevel(1);
	}
}
