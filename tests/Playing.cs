/*
 * Plays each feature end to end: every test builds a Game, advances it with play/ commands such as
 * wait, mouse, click, key, aim and status, then checks the status text, scene objects or component
 * values. The wait lengths decide how far the game has run before each check, so the tests rest on
 * the scene's own timings. With the Straight flag the game starts in chamber 1 without the menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One short test for each thing the game does, played through the scene and the commands of play/.
public class Playing {
	const string Straight = "--straight-to-game";

	[Fact]
	public void MainMenuTypesItsTitleAndButtonAndAnswersTheMouse() {
		Game game = new Game(null);
		Assert.Contains("texts: \"FRAMEWORK\" \"NEW GAME\"", game.Do("wait 2", "status"));
		// With empty prefs the menu offers NEW GAME only, so the second button stays inactive.
		Assert.False(Game.Find("Button2").active);
		// Hovering for 0.3 seconds turns the hovered button grey; the click then leaves the menu
		// within 1.2 seconds.
		game.Do("mouse Button1", "wait 0.3");
		Assert.Equal(Color.grey, Game.Find("Button1").GetComponent<Renderer>().material.color);
		game.Do("click", "wait 1.2");
		Assert.Null(Game.Find("IntroMenu"));
		Assert.NotNull(Game.Find("Intro"));
	}

	[Fact]
	public void NewGamePlaysTheIntroIntoChamberOne() {
		Game game = new Game(null);
		// The intro's line must appear within 12 seconds of the click, and the intro must hand
		// over to chamber 1 within another 24.
		Assert.Contains("\"ARISE.\"", game.Do("wait 1.5", "mouse Button1", "click", "wait 12", "status"));
		string status = game.Do("wait 24", "status");
		Assert.Contains("mode Chamber level 1", status);
		Assert.Contains("\"CHAMBER 1\"", status);
		Assert.True(Game.Player.enabled);
		Assert.Empty(game.Errors);
	}

	[Theory]
	[InlineData(1, "mode Run level 2")]
	[InlineData(0, "mode Chamber level 2")]
	public void ContinueGoesBackIntoTheSavedRunOrChamber(int runLevel, string expected) {
		// Prefs text is one key, a tab and a value per line, marking a game in progress at level
		// 2.
		Game game = new Game("GameInProgress\ttrue\nlevelNum\t2\nrunLevel\t" + runLevel);
		Assert.Contains("\"CONTINUE\" \"NEW GAME\"", game.Do("wait 2", "status"));
		string status = game.Do("mouse Button1", "click", "wait 10", "status");
		Assert.Contains(expected, status);
		// A saved run level of 1 resumes the run and shows its transition text; 0 resumes chamber
		// 2 with its title.
		Assert.Contains(runLevel == 1 ? "TRANSITION TO FREEDOM." : "\"CHAMBER 2\"", status);
	}

	[Fact]
	public void ChamberIsRunThroughTheCoreAndTheOpenedDoorToTheRun() {
		Game game = new Game(null, Straight);
		// The power bar starts at ten dashes and the exit door starts closed; within 8 seconds the
		// chamber's core and door pass the player into run 1.
		Assert.Contains("\"----------\"", game.Do("wait 1", "status"));
		Assert.False(Game.Find("ExitDoor").GetComponent<ExitDoor>().open);
		string status = game.Do("wait 8", "status");
		Assert.Contains("mode Run level 1", status);
		Assert.Contains("runLevel=1", status);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void PlacementCyclesWithSpaceAndPlacesEachOnceOnTheCellUnderTheMouse() {
		Game game = new Game(null, Straight);
		TextMesh title = Game.Find("ObjectTitle").GetComponent<TextMesh>();
		// The first Space selects the first placeable, titled TURN DOWN.
		game.Do("wait 2", "key Space");
		Assert.Equal("TURN DOWN", title.text);
		// Two clicks on different cells still leave a single placed object, because each type is
		// placed only once.
		game.Do("aim -1 4", "click", "aim 4 -4", "click");
		Placeable[] placed = ((Placeable[])Object.FindObjectsOfType(typeof(Placeable))).Where(p => p.collider.enabled && p.gameObject.layer != 13).ToArray();
		Assert.Single(placed);
		Assert.Equal(Placeable.ObjectType.PlayerTurnDown, placed[0].type);
		// The object lands on the centre of the aimed cell, 0.6 above the floor, not on the raw
		// aim point; comparing the printed forms compares the printed values.
		Assert.Equal(new Vector3(-1.5f, 0.6f, 3).ToString(), placed[0].transform.position.ToString());
		// After the placement the title fades to alpha 0.4; three more Spaces reach TURN UP, which
		// is still unplaced and shown at full alpha.
		Assert.Equal(0.4f, title.renderer.material.color.a);
		game.Do("key Space", "key Space", "key Space");
		Assert.Equal("TURN UP", title.text);
		Assert.Equal(1f, title.renderer.material.color.a);
	}

	[Fact]
	public void RunLevelGeneratesTheFloorAndIsSteeredAndJumped() {
		Game game = new Game(null, Straight, "--start-as-run-level");
		Assert.Contains("\"TRANSITION TO CHAMBER 2\"", game.Do("wait 1", "status"));
		// The run level fills exactly 200 floor sections and adds trip-ups and walls.
		Assert.Equal(200, Game.All("FloorSection").Length);
		Assert.NotEmpty(Game.All("TripUp"));
		Assert.NotEmpty(Game.All("Wall"));
		// Steering right for 0.2 seconds must swing the heading into 10 to 30 degrees, and a jump
		// must lift the player above a height of 1.
		game.Do("steer 1", "wait 0.2", "steer 0");
		Assert.InRange(Game.Player.transform.eulerAngles.y, 10, 30);
		game.Do("jump", "wait 0.2");
		Assert.True(Game.Player.transform.position.y > 1);
	}

	/// <summary>
	/// Run level text in the format LoadSave reads; the two tests below load it over the started
	/// run, and it reaches its end within their waits.
	/// </summary>
	const string ShortRun = "Run/FloorGenerator,0,0,0,0,0,0,1,1,1#FloorGenerator@1,0.01,0.01,1,30,-1,-1,-1,-1,20,40,20,40,0,0,150";

	[Fact]
	public void EndOfARunLeadsToTheNextChamber() {
		Game game = new Game(null, Straight, "--start-as-run-level");
		LoadSave.Instance.LoadLevel(ShortRun);
		string status = game.Do("wait 30", "status");
		Assert.Contains("mode Chamber level 2", status);
		Assert.Contains("\"CHAMBER 2\"", status);
		// Ending a run moves to the next chamber and sets the saved run level back to 0.
		Assert.Contains("levelNum=2 runLevel=0", status);
	}

	[Fact]
	public void EndOfTheLastRunShowsTheEnding() {
		Game game = new Game(null, Straight, "--start-as-run-level");
		// Setting level 2 makes this run the last one: the music fades by 17 seconds, and by 20
		// exactly one load of level 1 has been reported.
		GameManager.Instance.currentLevel = 2;
		LoadSave.Instance.LoadLevel(ShortRun);
		AudioSource music = GameManager.Instance.music.audio;
		game.Do("wait 17");
		Assert.True(music.volume < 1);
		game.Do("wait 3");
		Assert.Equal(new[] { 1 }, game.levelsLoaded);
	}

	[Fact]
	public void DeathShowsTheRestartPromptAndRRestartsWithANewPlayer() {
		Game game = new Game(null, Straight);
		// Key X kills the player; after 2.5 seconds the status shows the death and the restart
		// prompt, and R clears both with no logged errors.
		string status = game.Do("wait 2", "key X", "wait 2.5", "status");
		Assert.Contains("player dead", status);
		Assert.Contains("\"PRESS R TO RESTART\"", status);
		status = game.Do("key R", "wait 2", "status");
		Assert.DoesNotContain("player dead", status);
		Assert.DoesNotContain("RESTART", status);
		Assert.Empty(game.Errors);
	}

	[Fact]
	public void SavedLevelLoadsAsTheSameLevel() {
		Game game = new Game(null, Straight);
		string saved = game.Do("save").Trim();
		// The straight start loads the level text stored in Resources/Levels/Intro.txt next to the
		// test binaries.
		Assert.Equal(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/Levels/Intro.txt")), saved);
		LoadSave.Instance.LoadLevel(saved);
		Assert.Equal(saved, LoadSave.Instance.SaveLevel());
		// After ClearLevel there is nothing to save, and ReloadLevel brings the last loaded level
		// back unchanged.
		LoadSave.Instance.ClearLevel();
		Assert.Null(LoadSave.Instance.SaveLevel());
		LoadSave.Instance.ReloadLevel();
		Assert.Equal(saved, LoadSave.Instance.SaveLevel());
	}

	[Fact]
	public void GlobalDirectionRecoloursRetexturesFlipsAndScrolls() {
		Game game = new Game(null, Straight);
		GlobalDirectionManager direction = GlobalDirectionManager.Instance;
		Material chevrons = direction.directionColorBasedMaterials[0];
		game.Do("wait 0.1");
		// Takes the offset after 0.1 seconds so the scroll over the next second can be measured
		// from it.
		float offset = chevrons.mainTextureOffset.x;
		direction.SetDirection(GlobalDirectionManager.Direction.Clockwise);
		Assert.Equal(direction.clockwiseColor, chevrons.color);
		// Clockwise recolours direction materials to the clockwise colour, tints inverted ones
		// with the opposite colour, swaps in the clockwise texture and mirrors the x scale.
		Assert.Equal(direction.antiClockwiseColor, direction.invertedColorBasedMaterials[0].properties["_TintColor"]);
		Assert.Equal(direction.directionTextureBasedMaterials[0].clockwiseTexture, direction.directionTextureBasedMaterials[0].material.properties["_MainTex"]);
		Assert.True(direction.directionBasedXScale[0].localScale.x < 0);
		game.Do("wait 1");
		// Chevrons scroll 0.5 per second of wait, checked to three decimals.
		Assert.Equal(offset - 0.5f, chevrons.mainTextureOffset.x, 3);
		direction.ToggleDirection();
		Assert.Equal(direction.antiClockwiseColor, chevrons.color);
		Assert.True(direction.directionBasedXScale[0].localScale.x > 0);
	}

	[Fact]
	public void SceneEffectsRun() {
		Game game = new Game(null, Straight);
		game.Do("wait 0.1");
		// After 0.1 seconds the chamber title is only partly typed, from 1 to 8 characters.
		Assert.InRange(Game.Find("ChamberTitle").GetComponent<TextMesh>().text.Length, 1, 8);
		game.Do("key X");
		Assert.Equal(7.5f, Game.Find("TopWall").transform.position.z);
		// Spawns the controls overlay and the end-of-run object so their effects can be checked
		// too.
		Object.Instantiate(GameManager.Instance.controls);
		Object.Instantiate(GameManager.Instance.endRunPhaseObject);
		string texts = game.Do("wait 1", "status");
		Assert.Contains("\"CHAMBER 1\"", texts);
		Assert.NotEqual(0f, Game.Find("ChevronsTop").GetComponent<Renderer>().material.mainTextureOffset.x);
		Assert.NotEqual(Vector3.zero, Game.Find("Lightning").GetComponent<LineRenderer>().positions[1]);
		Assert.True(Game.Find("Controls").GetComponent<GUITexture>().color.a > 0);
		// Collects status over sixty more seconds so any message shown in that time is caught; by
		// the end the controls overlay has removed itself.
		for (int i = 0; i < 6; i++) texts += game.Do("wait 10", "status");
		Assert.Null(Game.Find("Controls"));
		Assert.Contains("\"HELLO...\"", texts);
		Assert.Contains("\"HOW ARE\\nYOU?\"", texts);
		Assert.Empty(game.Errors);
	}

	[Theory]
	[InlineData(Straight, "", "mode Chamber level 1")]
	[InlineData(Straight + " --start-as-run-level", "", "mode Run level 1")]
	[InlineData("--to-run-level", "wait 1.5|mouse Button1|click", "mode Run level 1")]
	[InlineData("--force-continue", "wait 2", "\"CONTINUE\" \"NEW GAME\"")]
	public void DesignerStartsGoStraightWhereTheySay(string flags, string commands, string expected) {
		// Flags split on spaces and commands on bars; an empty commands string still gives one
		// empty command.
		Game game = new Game(null, flags.Split(' '));
		game.Do(commands.Split('|'));
		Assert.Contains(expected, game.Do("wait 0.5", "status"));
		Assert.Empty(game.Errors);
	}
}
