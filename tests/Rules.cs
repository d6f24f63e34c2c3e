/*
 * Checks the movement and level rules: each test places the player or objects directly, advances
 * time with Game.Do, then reads heading, height, door state or generated floor. Running loads a
 * bare 6 by 5 chamber after the 2 second start, so only the objects a test adds take part.
 * Headings are Euler y angles: 0 faces +z and 90 faces +x.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that play rests on.
public class Rules {
	const string OpenChamber = "Level/LevelBase,0,0,0,0,0,0,1,1,1#LevelBase@6,5";

	// the player running from start with that heading in an open 6 by 5 chamber
	static Game Running(float heading, Vector3 start) {
		Game game = new Game(null, "--straight-to-game");
		game.Do("wait 2");
		LoadSave.Instance.LoadLevel(OpenChamber);
		Game.Player.transform.position = start;
		Game.Player.transform.rotation = Quaternion.Euler(0, heading, 0);
		return game;
	}

	static Game RunningAt(Placeable.ObjectType type, float heading) {
		Vector3 cell = new Vector3(1.5f, 0, 0);
		// Starts 6 units before the cell along the heading; for heading 90, forward is +x, so the
		// start is (-4.5, 0, 0).
		Game game = Running(heading, cell - Quaternion.Euler(0, heading, 0) * Vector3.forward * 6);
		// The prefab list is indexed by the object type's enum value.
		Placeable prefab = ((GameObject)Resources.Load("Level/ObjectManager")).GetComponent<ObjectPlacement>().placeablePrefabs[(int)type];
		Object.Instantiate(prefab, cell + Vector3.up * 0.6f, Quaternion.identity);
		return game;
	}

	[Theory]
	[InlineData(GlobalDirectionManager.Direction.AntiClockwise, 270)]
	[InlineData(GlobalDirectionManager.Direction.Clockwise, 90)]
	public void PlayerTurnsAtEdgesByTheGlobalDirection(GlobalDirectionManager.Direction direction, float expected) {
		// Starting at heading 0 toward the chamber's edge, the global direction decides the turn:
		// anticlockwise ends at 270, clockwise at 90.
		Game game = Running(0, new Vector3(1.5f, 0, 3));
		GlobalDirectionManager.Instance.SetDirection(direction);
		game.Do("wait 0.8");
		Assert.Equal(expected, Game.Player.transform.eulerAngles.y, 1);
	}

	/// <summary>
	/// Arrows set a fixed heading whatever the approach: up 0, down 180, left 270, right 90.
	/// </summary>
	[Theory]
	[InlineData(Placeable.ObjectType.PlayerTurnUp, 90, 0)]
	[InlineData(Placeable.ObjectType.PlayerTurnUp, 270, 0)]
	[InlineData(Placeable.ObjectType.PlayerTurnDown, 90, 180)]
	[InlineData(Placeable.ObjectType.PlayerTurnLeft, 0, 270)]
	[InlineData(Placeable.ObjectType.PlayerTurnLeft, 180, 270)]
	[InlineData(Placeable.ObjectType.PlayerTurnRight, 0, 90)]
	public void PlayerTurnsAtPlacedArrowsByItsHeading(Placeable.ObjectType type, float heading, float expected) {
		Game game = RunningAt(type, heading);
		game.Do("wait 1");
		Assert.Equal(expected, Game.Player.transform.eulerAngles.y, 1);
	}

	[Theory]
	[InlineData(Placeable.ObjectType.JumpPad3X, 3)]
	[InlineData(Placeable.ObjectType.JumpPad2X, 1.5f)]
	public void PlayerBouncesOnJumpPads(Placeable.ObjectType type, float height) {
		Game game = RunningAt(type, 90);
		float top = 0;
		for (int i = 0; i < 60; i++) {
			game.Do("wait 0.02");
			// Clamping to at least the running top keeps the highest height seen over the 1.2
			// seconds sampled.
			top = Mathf.Clamp(Game.Player.transform.position.y, top, 100);
		}
		Assert.InRange(top, height, height + 1);
	}

	[Fact]
	public void EachPowerCoreLowersThePowerBarAndTheLastOpensTheDoor() {
		Game game = new Game(null, "--straight-to-game");
		// Adds one power core to the chamber; the bar still shows dashes at 2.6 seconds and none
		// by 4, when the door opens, the background turns off and the camera clears to black.
		Object.Instantiate(Resources.Load("Level/PowerCore"), new Vector3(4.5f, 1, -3), Quaternion.identity);
		ExitDoor door = (ExitDoor)Object.FindObjectOfType(typeof(ExitDoor));
		Assert.Contains("\"-----\"", game.Do("wait 2.6", "status"));
		Assert.False(door.open);
		Assert.DoesNotContain("\"-", game.Do("wait 1.4", "status"));
		Assert.True(door.open);
		Assert.False(GameManager.Instance.background.active);
		Assert.Equal(Color.black, Camera.main.backgroundColor);
	}

	const string Floor = "Run/FloorGenerator,0,0,0,0,0,0,1,1,1#FloorGenerator@7,0.01,0.01,1,30,-1,-1,-1,-1,20,40,20,40,0.5,0.3,300";

	static float[] LoadFloor() {
		LoadSave.Instance.LoadLevel(Floor);
		// One engine step lets the loaded generator spawn its sections before their x and y are
		// read.
		Engine.Step();
		return Game.All("FloorSection").SelectMany(piece => new[] { piece.transform.position.x, piece.transform.position.y }).ToArray();
	}

	[Fact]
	public void FloorIsTheSameForASeedAndEndsAtItsLength() {
		new Game(null, "--straight-to-game", "--start-as-run-level");
		float[] floor = LoadFloor();
		Assert.Contains(floor, x => x != 0);
		// The same level text must give the same nonzero x and y offsets on every load.
		Assert.Equal(floor, LoadFloor());
		FloorGenerator generator = (FloorGenerator)Object.FindObjectOfType(typeof(FloorGenerator));
		generator.GenerateNew(100);
		Engine.Step();
		// GenerateNew(100) places the next floor starting at z 100; only the second call adds the
		// run's ending, at z 312.
		Assert.Equal(100, Game.All("FloorSection").Min(piece => piece.transform.position.z), 1);
		Assert.Null(Game.Find("RunEnding"));
		generator.GenerateNew(100);
		Assert.Equal(312, Game.Find("RunEnding").transform.position.z, 1);
	}

	[Theory]
	[InlineData("--start-as-run-level", "wait 6")]
	[InlineData("", "wait 0.1|key Space|key Space|wait 1|aim 4.5 -3|click|wait 4")]
	public void PlayerDiesOnKillSwitchesAndRunningIntoTheClosedDoor(string flag, string commands) {
		Game game = new Game(null, ("--straight-to-game " + flag).Trim().Split(' '));
		game.Do(commands.Split('|'));
		Assert.Contains("player dead", game.Do("status"));
		Assert.NotNull(Game.Find("Ragdoll"));
	}
}
