// The host's part of what the Unity editor held: the scene's objects with their inspector values, and the prefabs,
// level prefabs under the paths that the level files name. Art is a blank placeholder. No game rule lives here.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene {
	/// <summary>
	/// Edges, the exit door and the inside boxes go on layer 8, and placeables go on 9. The
	/// player's predictLayerMask selects exactly these two layers.
	/// </summary>
	const int ChamberLayer = 8, PlaceableLayer = 9;

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// The position is set after parenting, so it is relative to the parent, or a world position
	/// when there is no parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, Vector3 position) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// Unlike Obj, a box also gets a scale, tag, layer, BoxCollider and Renderer. The renderer's
	/// material stays unset unless a caller assigns one.
	/// </summary>
	static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 scale, string tag = "Untagged", int layer = 0) {
		GameObject go = Obj(name, parent, position);
		go.transform.localScale = scale;
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// T may be any component type, not only text. A new child object is made with one T on it, and
	/// the component is returned rather than the object.
	/// </summary>
	static T Text<T>(string name, GameObject parent, Vector3 position) where T : Component {
		return Obj(name, parent, position).AddComponent<T>();
	}

	/// <summary>
	/// Returns the object it marked, so calls can chain, as in
	/// Prefab(Obj(...)).AddComponent&lt;...&gt;(). Components added afterwards still belong to the
	/// template.
	/// </summary>
	static GameObject Prefab(GameObject go, string path = null) {
		Engine.Prefab(go, path);
		return go;
	}

	// a level object: LoadSave finds it under its path, SaveLevel writes the path back, ClearLevel takes it away
	static GameObject Level(GameObject go, string path, bool animateIn = true) {
		// Level objects get AnimateIn unless animateIn is false. The ragdoll, the level base, the
		// object manager and every run piece pass false, so they appear in place.
		go.AddComponent<LevelObject>().path = path;
		if (animateIn) go.AddComponent<AnimateIn>();
		return Prefab(go, path);
	}

	/// <summary>
	/// Each call makes a new material, even for the same shader name. So the chevron, floor and
	/// background materials below are three separate Diffuse materials.
	/// </summary>
	static Material Mat(string shader) { return new Material(Shader.Find(shader)); }

	public static void Build(string[] args) {
		// Flags are matched as whole arguments, in any order. Any argument not named below is
		// ignored.
		List<string> flags = new List<string>(args);
		// Reset comes first, so a second Build starts from an empty world and reads PlayerPrefs
		// from the file again.
		Engine.Reset();

		// the player, its ragdoll and restart prompt; the ragdoll is a level object, so a restart takes it away
		TypeText restart = Text<TypeText>("RestartPrompt", null, V(0, 3, 0));
		restart.finalText = "PRESS R TO RESTART";
		Prefab(restart.gameObject);
		GameObject ragdoll = Obj("Ragdoll", null, Vector3.zero);
		ragdoll.AddComponent<PlayerRagdoll>().restartPrefab = restart.transform;
		Obj("Hips", ragdoll, V(0, 1, 0)).AddComponent<Rigidbody>();
		Level(ragdoll, "Player/Ragdoll", false);

		// The x and z of (4.5, -6) are also where the intro places its start chamber and its
		// texts.
		GameObject player = Obj("Player", null, V(4.5f, 0, -6));
		player.tag = "Player";
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.center = V(0, 1, 0);
		controller.radius = 0.4f;
		player.AddComponent<AudioSource>();
		PlayerControl control = player.AddComponent<PlayerControl>();
		// PlayerControl starts disabled, so the frame loop sends it neither Start nor Update until
		// it is enabled.
		control.enabled = false;
		control.ragdollPrefab = ragdoll.transform;
		control.controller = controller;
		control.runningParticles = Obj("RunningParticles", player, Vector3.zero);
		control.runningParticles.active = false;
		control.visual = Obj("Visual", player, Vector3.zero).transform;
		control.visual.gameObject.AddComponent<Animation>();
		Obj("Hips", control.visual.gameObject, V(0, 1, 0));
		control.runSpeed = 15;
		control.chamberRunSpeed = 6;
		control.turnSpeed = 100;
		control.leanAmount = 15;
		control.jumpPadForce3 = 15;
		control.jumpPadForce2 = 10;
		control.gravity = 30;
		control.userJumpForce = 10;
		control.terminalVelocity = 30;
		// Bits 8 and 9 are set: 1 << 8 | 1 << 9 = 256 + 512 = 768, because << binds tighter than
		// |.
		control.predictLayerMask = 1 << ChamberLayer | 1 << PlaceableLayer;
		control.currentCellPrefab = Prefab(Obj("CurrentCell", null, Vector3.zero)).transform;
		control.currentCellPrefab.gameObject.AddComponent<Renderer>();
		// The template copy is taken only after every field above is set. Instantiate points
		// references inside the copied hierarchy at the copies, so the copy's controller, visual
		// and particles are its own. Its ragdollPrefab and currentCellPrefab still name the shared
		// templates. The scene is not loaded yet, so the copy is not woken before Prefab marks it.
		GameObject playerPrefab = Prefab((GameObject)Object.Instantiate(player));

		// the camera, its places, the music and the scene's managers
		Transform camMenu = Obj("CamMenuPosition", null, V(0, 60, -80)).transform;
		Transform camChamber = Obj("CamChamberPosition", null, V(0, 22, -14)).transform;
		camChamber.rotation = Quaternion.Euler(58, 0, 0);
		GameObject cam = Obj("Main Camera", null, camMenu.position);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().backgroundColor = Color.white;
		// Both camera movers start disabled, so the camera stays where it is until one of them is
		// enabled.
		cam.AddComponent<ChamberCamera>().enabled = false;
		SmoothFollow follow = cam.AddComponent<SmoothFollow>();
		follow.enabled = false;
		// The follow target is the player in the scene, not its template copy.
		follow.target = player.transform;
		cam.AddComponent<SpecialFX>().whiteTexture = new Texture2D(1, 1);

		GameObject music = Obj("Music", null, Vector3.zero);
		music.AddComponent<AudioSource>().Play();
		LoadSave loadSave = Obj("LoadSave", null, Vector3.zero).AddComponent<LoadSave>();
		// The AudioSource goes on the same object as TextScroll, whose StartSound and StopSound
		// play that source.
		Obj("TextScroll", null, Vector3.zero).AddComponent<AudioSource>().gameObject.AddComponent<TextScroll>();

		Material chevronMaterial = Mat("Diffuse"), gridMaterial = Mat("Particles/Additive"), floorMaterial = Mat("Diffuse"), background = Mat("Diffuse");
		GameObject directionArrow = Box("DirectionArrow", null, V(0, 0.1f, -9), V(2, 0.1f, 1));
		GlobalDirectionManager direction = Obj("GlobalDirectionManager", null, Vector3.zero).AddComponent<GlobalDirectionManager>();
		direction.antiClockwiseColor = new Color(0, 0.8f, 1);
		direction.clockwiseColor = new Color(1, 0.5f, 0);
		// These materials reach renderers only as sharedMaterial below. So any change the
		// direction manager makes to one of them shows on every renderer that shares it.
		direction.directionColorBasedMaterials = new Material[] { chevronMaterial };
		direction.invertedColorBasedMaterials = new Material[] { gridMaterial };
		direction.scrollableMaterials = new ScrollableMaterial[] { new ScrollableMaterial { material = chevronMaterial, speed = new Vector2(0.5f, 0) } };
		direction.directionTextureBasedMaterials = new DirectionBasedMaterial[] { new DirectionBasedMaterial {
			material = floorMaterial, textureName = "_MainTex", antiClockwiseTexture = new Texture2D(1, 1), clockwiseTexture = new Texture2D(1, 1) } };
		direction.directionBasedXScale = new Transform[] { directionArrow.transform };

		GameObject gridLine = Prefab(Obj("GridLine", null, Vector3.zero));
		// GridLine is a template that holds the grid material; GridLines keeps only its transform.
		gridLine.AddComponent<Renderer>().sharedMaterial = gridMaterial;
		GridLines gridLines = Obj("GridLines", null, Vector3.zero).AddComponent<GridLines>();
		gridLines.gridLine = gridLine.transform;

		ChamberText chamberText = Obj("ChamberText", null, Vector3.zero).AddComponent<ChamberText>();
		chamberText.gameObject.AddComponent<AudioSource>();
		chamberText.chamberTitle = Text<TypeText>("ChamberTitle", chamberText.gameObject, Vector3.zero);
		chamberText.powerLevel = Text<TextMesh>("PowerLevel", chamberText.gameObject, V(0, -1, 0));
		chamberText.powerLevel.text = "----------";
		chamberText.powerLevel.gameObject.AddComponent<Flicker>();
		Text<PersonalityText>("Personality", chamberText.gameObject, V(0, -2, 0));
		// The tree is turned off only after its parts are set. Its whole tree is then inactive, so
		// none of its behaviours get Awake at scene load.
		chamberText.gameObject.SetActiveRecursively(false);

		GameObject backdrop = Obj("Background", null, V(0, -20, 0));
		backdrop.AddComponent<Renderer>().sharedMaterial = background;
		ScrollUVOfMaterials scroll = backdrop.AddComponent<ScrollUVOfMaterials>();
		scroll.materialsToScroll = new Material[] { background };
		scroll.speeds = new Vector2[] { new Vector2(0.05f, 0.02f) };

		// the intro, the menu and the controls overlay
		GameObject intro = Obj("Intro", null, Vector3.zero);
		Intro introScript = intro.AddComponent<Intro>();
		introScript.introText = Text<TextMesh>("IntroText", intro, V(4.5f, 5, -6));
		introScript.cameraTarget1 = Obj("CameraTarget", intro, V(12, 4, -16)).transform;
		introScript.startChamber = Obj("StartChamber", intro, V(4.5f, 1.5f, -6)).transform;
		introScript.startChamber.gameObject.AddComponent<Animation>().gameObject.AddComponent<Renderer>();
		introScript.welcome = Text<TypeText>("Welcome", intro, V(4.5f, 4, -6));
		introScript.welcome2 = Text<TypeText>("Welcome2", intro, V(4.5f, 4, -6));
		// The intro becomes a template together with all its children. The menu refers to it
		// through introObject, so it is not in the scene at load.
		Prefab(intro);

		GameObject menu = Obj("IntroMenu", null, V(0, 60, -70));
		IntroMenu menuScript = menu.AddComponent<IntroMenu>();
		menuScript.introObject = intro.transform;
		// The menu's two switches come from the --to-run-level and --force-continue start flags.
		menuScript.toRunLevel = flags.Contains("--to-run-level");
		menuScript.forceContinueButton = flags.Contains("--force-continue");
		menuScript.titleText = Text<TextMesh>("Title", menu, V(0, 3, 0));
		menuScript.button1 = Box("Button1", menu, V(0, 0, 0), V(6, 1, 0.2f)).AddComponent<IntroMenuButton>();
		menuScript.button2 = Box("Button2", menu, V(0, -1.5f, 0), V(6, 1, 0.2f)).AddComponent<IntroMenuButton>();
		// The assignment is chained, so the menu and its button hold the very same TextMesh for
		// each label.
		menuScript.button1Label = menuScript.button1.label = Text<TextMesh>("Label1", menu, V(0, 0, -0.2f));
		menuScript.button2Label = menuScript.button2.label = Text<TextMesh>("Label2", menu, V(0, -1.5f, -0.2f));
		menuScript.button1.gameObject.AddComponent<AudioSource>();
		menuScript.button2.gameObject.AddComponent<AudioSource>();
		Prefab(menu);

		GameObject controls = Obj("Controls", null, Vector3.zero);
		// FadeInOutGUITexture reads these values. The Controls object is a template that
		// GameManager keeps as controls.
		FadeInOutGUITexture fade = controls.AddComponent<FadeInOutGUITexture>();
		fade.holdTime = 3;
		fade.fadeTime = 1;
		fade.destroyAfter = true;
		Prefab(controls);

		GameObject endRun = Obj("EndRunPhase", null, Vector3.zero);
		// The lightning object sits at (-4, 0, 0) and its target at (4, 2, 0), both inside the
		// end-of-run template.
		Lightning lightning = Obj("Lightning", endRun, V(-4, 0, 0)).AddComponent<Lightning>();
		lightning.numOfPoints = 8;
		lightning.noiseStrength = 0.5f;
		lightning.target = Obj("LightningTarget", endRun, V(4, 2, 0)).transform;
		Obj("Noise", endRun, V(0, 1, -3)).AddComponent<Renderer>().gameObject.AddComponent<RandomizeMaterialOffset>();
		Prefab(endRun);

		// the chamber's level objects
		GameObject levelBase = Obj("LevelBase", null, Vector3.zero);
		LevelBase baseScript = levelBase.AddComponent<LevelBase>();
		Transform[] parts = new Transform[10];
		string[] names = { "ChevronsBottom", "ChevronsTop", "ChevronsLeft", "ChevronsRight", "EdgeBottom", "EdgeTop", "EdgeLeft", "EdgeRight", "FloorEdgeBottom", "FloorEdgeRight" };
		// The index decides what each part is. Indices 0 to 3 are chevrons: plain objects with a
		// chevron-material renderer and a Chevrons. Indices 4 to 7 are edges: boxes tagged Edge on
		// layer 8, whose renderer keeps no material. Indices 8 and 9 are floor edges with the
		// floor material. For example, i = 5 (EdgeTop) is an edge box turned 90 degrees about y,
		// and i = 8 is an unturned plain renderer.
		for (int i = 0; i < parts.Length; i++) {
			parts[i] = i >= 4 && i < 8 ? Box(names[i], levelBase, Vector3.zero, Vector3.one, "Edge", ChamberLayer).transform : Obj(names[i], levelBase, Vector3.zero).transform;
			if (i < 4 || i >= 8) parts[i].gameObject.AddComponent<Renderer>().sharedMaterial = i < 4 ? chevronMaterial : floorMaterial;
			if (i < 4) parts[i].gameObject.AddComponent<Chevrons>();
			if (i == 2 || i == 3 || i == 4 || i == 5 || i == 9) parts[i].rotation = Quaternion.Euler(0, 90, 0);
		}
		// The fields take the parts in the order of names, so that array and these assignments
		// must change together.
		baseScript.chevronsBottom = parts[0]; baseScript.chevronsTop = parts[1]; baseScript.chevronsLeft = parts[2]; baseScript.chevronsRight = parts[3];
		baseScript.edgeBottom = parts[4]; baseScript.edgeTop = parts[5]; baseScript.edgeLeft = parts[6]; baseScript.edgeRight = parts[7];
		baseScript.floorEdgeBottom = parts[8]; baseScript.floorEdgeRight = parts[9];
		// A 60 × 1 × 60 box centred at y -0.5 has its top at y 0. That is the height that mouse
		// placement and the aim command treat as the floor.
		Box("Floor", levelBase, V(0, -0.5f, 0), V(60, 1, 60)).GetComponent<Renderer>().sharedMaterial = floorMaterial;
		PositionParticleColliders particles = Obj("Particles", levelBase, Vector3.zero).AddComponent<PositionParticleColliders>();
		particles.topWall = Obj("TopWall", particles.gameObject, Vector3.zero).transform;
		particles.bottomWall = Obj("BottomWall", particles.gameObject, Vector3.zero).transform;
		particles.floorPlane = Obj("FloorPlane", particles.gameObject, Vector3.zero).transform;
		particles.leftWall = Obj("LeftWall", particles.gameObject, Vector3.zero).transform;
		particles.rightWall = Obj("RightWall", particles.gameObject, Vector3.zero).transform;
		Level(levelBase, "Level/LevelBase", false);

		// Each chained call returns something usable, so the start marker ends up as a level
		// template with AnimateIn, a PlayerStart and a renderer.
		Level(Obj("PlayerStart", null, Vector3.zero), "Level/PlayerStart").AddComponent<PlayerStart>().gameObject.AddComponent<Renderer>();
		// The core is a trigger, so the player passes into it and PowerCore's OnTriggerEnter fires
		// instead of a collision.
		Level(Box("PowerCore", null, Vector3.zero, Vector3.one), "Level/PowerCore").AddComponent<PowerCore>().collider.isTrigger = true;
		// The door and both inside boxes are tagged and placed on layer 8, so the player's
		// prediction mask includes them.
		Level(Box("ExitDoor", null, Vector3.zero, Vector3.one, "ExitDoor", ChamberLayer), "Level/ExitDoor").AddComponent<ExitDoor>();
		Level(Box("InsideBox", null, Vector3.zero, Vector3.one, "InsideBox", ChamberLayer), "Level/InsideBox");
		Level(Box("InsideBox2", null, Vector3.zero, Vector3.one, "InsideBox2", ChamberLayer), "Level/InsideBox2");

		GameObject manager = Obj("ObjectManager", null, Vector3.zero);
		manager.AddComponent<AudioSource>();
		CurrentObjectManager objectManager = manager.AddComponent<CurrentObjectManager>();
		objectManager.cam = Obj("PreviewCamera", manager, V(0, 1, -4)).AddComponent<Camera>();
		// The preview rectangle and both overlay textures are 190 pixels square.
		objectManager.screenRect = new Rect(0, 0, 190, 190);
		objectManager.noisePlane = Obj("NoisePlane", manager, V(0, 0, 3)).transform;
		objectManager.noisePlane.gameObject.AddComponent<Renderer>().sharedMaterial = Mat("Particles/Additive");
		objectManager.noisePlane.gameObject.AddComponent<RandomizeMaterialOffset>().shared = true;
		objectManager.objectTitle = Text<TextMesh>("ObjectTitle", manager, V(0, -1, 0));
		objectManager.dotParent = Obj("Dots", manager, V(0, -1.5f, 0)).transform;
		// The calls are chained: the template Dot gets a renderer and a DotMarker, and the manager
		// keeps the DotMarker.
		objectManager.dotMarker = Prefab(Obj("Dot", null, Vector3.zero)).AddComponent<Renderer>().gameObject.AddComponent<DotMarker>();
		objectManager.dotMarker.dotSelected = Mat("Diffuse");
		objectManager.dotMarker.dotUnselecetd = Mat("Diffuse");
		objectManager.overlay = new Texture2D(190, 190);
		objectManager.overlayWhite = new Texture2D(190, 190);
		ObjectPlacement placement = manager.AddComponent<ObjectPlacement>();
		// titles[i] goes with ObjectType i. Types 0 to 3 are the four turns. Types 4 and 5 are the
		// plain and Vertical JUMP 3X pads, and 6 and 7 the plain and Vertical JUMP 2X pads.
		string[] titles = { "TURN UP", "TURN DOWN", "TURN LEFT", "TURN RIGHT", "JUMP 3X", "JUMP 3X", "JUMP 2X", "JUMP 2X" };
		placement.placeablePrefabs = new Placeable[titles.Length];
		for (int i = 0; i < titles.Length; i++) {
			// A 2 × 1.2 × 2 box at y 0.6 stands on the floor, half its height above y 0.
			Placeable placeable = Box(titles[i], null, V(0, 0.6f, 0), V(2, 1.2f, 2), "Untagged", PlaceableLayer).AddComponent<Placeable>();
			// placeablePrefabs[i] must hold type i, because ObjectPlacement.NewSelection indexes
			// this array by the type's number.
			placeable.type = (Placeable.ObjectType)i;
			placeable.title = titles[i];
			placeable.previewOffset = V(0, 0, 2);
			placeable.collider.isTrigger = true;
			// Only types 5 and 7, the Vertical pads, match here. They are narrowed to 0.5 in x and
			// snap to grid lines instead of cell centres.
			if (placeable.type.ToString().EndsWith("Vertical")) {
				placeable.placement = Placeable.Placement.ZLines;
				placeable.transform.localScale = V(0.5f, 1.2f, 2);
			}
			Prefab(placeable.gameObject);
			placement.placeablePrefabs[i] = placeable;
		}
		Level(manager, "Level/ObjectManager", false);

		// the run level: its generator, the floor and what stands on it, the text and the ending, all level objects,
		// so that clearing the level takes the generated floor away with its generator
		Mesh floorMesh = new Mesh();
		floorMesh.vertices = new Vector3[16];
		int[] far = { 2, 3, 5, 6, 9, 10, 13, 14 };
		// Each index picks a corner. Even i gives x -4.5 and odd i gives 4.5. An even i / 4 gives
		// y 0 and an odd one gives y -1. Indices listed in far get z 1. For example, i = 5 gives
		// (4.5, -1, 1) and i = 12 gives (-4.5, -1, 0), so a section spans 9 in x, 1 in z and 1 in
		// depth.
		for (int i = 0; i < 16; i++) floorMesh.vertices[i] = V(i % 2 == 0 ? -4.5f : 4.5f, i / 4 % 2 == 0 ? 0 : -1, Array.IndexOf(far, i) >= 0 ? 1 : 0);
		floorMesh.RecalculateBounds();
		GameObject section = Obj("FloorSection", null, Vector3.zero);
		section.AddComponent<MeshFilter>().sharedMesh = floorMesh;
		section.AddComponent<MeshCollider>().sharedMesh = floorMesh;
		section.AddComponent<Renderer>();
		section.AddComponent<ShowVerts>();
		// The trip-up spans the full 9-unit width of a floor section, and the wall spans a third
		// of it. Both are KillSwitch-tagged boxes with a Killer.
		GameObject tripUp = Box("TripUp", null, Vector3.zero, V(9, 2, 0.5f), "KillSwitch");
		tripUp.AddComponent<Killer>();
		GameObject wall = Box("Wall", null, Vector3.zero, V(3, 5, 0.5f), "KillSwitch");
		wall.AddComponent<Killer>();
		TypeText runText = Text<TypeText>("RunText", null, Vector3.zero);

		GameObject ending = Obj("RunEnding", null, Vector3.zero);
		Box("Bridge", ending, V(0, -0.5f, -7.5f), V(9, 1, 9));
		Trapdoor trapdoor = Box("Trapdoor", ending, V(0, 1, -3), V(9, 2, 1)).AddComponent<Trapdoor>();
		trapdoor.collider.isTrigger = true;
		trapdoor.gameObject.AddComponent<AudioSource>();
		GameObject doors = Obj("Doors", ending, V(0, -0.5f, 0));
		// The parent scale is 4.5 × 1 × 6. So each unit door at local x ±0.5 becomes 4.5 wide,
		// centred at ±2.25, and the pair covers the 9-unit width from -4.5 to 4.5.
		doors.transform.localScale = V(4.5f, 1, 6);
		trapdoor.doorLeft = Box("DoorLeft", doors, V(-0.5f, 0, 0), Vector3.one).transform;
		trapdoor.doorRight = Box("DoorRight", doors, V(0.5f, 0, 0), Vector3.one).transform;
		trapdoor.colliders = Obj("Colliders", ending, Vector3.zero);
		Box("WallLeft", trapdoor.colliders, V(-5, -5, 0), V(1, 10, 6));
		Box("WallRight", trapdoor.colliders, V(5, -5, 0), V(1, 10, 6));
		// The side walls start inactive along with their children, so they collide with nothing
		// until something activates them.
		trapdoor.colliders.SetActiveRecursively(false);
		// The End trigger is 20 × 6 × 20 at y -8, so it fills y -11 to -5 below the doors.
		Box("End", ending, V(0, -8, 0), V(20, 6, 20)).AddComponent<RunEnding>().collider.isTrigger = true;

		GameObject generator = Obj("FloorGenerator", null, Vector3.zero);
		FloorGenerator floor = generator.AddComponent<FloorGenerator>();
		// Level returns the object, so the generator keeps the transforms of templates, and keeps
		// the ending as a GameObject.
		floor.floorSection = Level(section, "Run/FloorSection", false).transform;
		floor.floorTripUp = Level(tripUp, "Run/TripUp", false).transform;
		floor.floorWall = Level(wall, "Run/Wall", false).transform;
		floor.textObject = Level(runText.gameObject, "Run/Text", false).transform;
		floor.ending = Level(ending, "Run/Ending", false);
		floor.initialGenerator = 200;
		Level(generator, "Run/FloorGenerator", false);

		// the game
		GameManager game = Obj("GameManager", null, Vector3.zero).AddComponent<GameManager>();
		game.gameObject.AddComponent<AudioSource>();
		game.straightToGame = flags.Contains("--straight-to-game");
		game.startAsRunLevel = flags.Contains("--start-as-run-level");
		// The mode follows --start-as-run-level: Run with the flag, Chamber without it.
		game.mode = game.startAsRunLevel ? GameManager.Mode.Run : GameManager.Mode.Chamber;
		game.fadedShader = Shader.Find("Transparent/Diffuse");
		game.gridLines = gridLines;
		// playerControl is the player left in the scene; playerPrefab below is its template copy.
		// introMenu, controls and endRunPhaseObject are also templates.
		game.playerControl = control;
		game.introMenu = menu.transform;
		game.mainLight = Obj("Light", null, V(0, 20, 0)).AddComponent<Light>();
		game.background = backdrop;
		game.controls = controls.transform;
		game.chamberText = chamberText;
		game.playerPrefab = playerPrefab.transform;
		game.currentLevel = 1;
		game.totalLevels = 2;
		game.camMenuPosition = camMenu;
		game.camChamberPosition = camChamber;
		game.endRunPhaseObject = endRun.transform;
		game.music = music.AddComponent<FadeAudio>();

		// a scene started straight into the game holds the level it starts in
		if (game.straightToGame) {
			// The level file is Resources/Levels/Level1run.txt under --start-as-run-level and
			// Resources/Levels/Intro.txt otherwise. A missing file passes null to LoadLevel.
			loadSave.LoadLevel((TextAsset)Resources.Load(game.startAsRunLevel ? "Levels/Level1run" : "Levels/Intro", typeof(TextAsset)));
		}
		// This comes last, so every object and field is in place before any Awake. Objects that
		// LoadLevel instantiated above were not woken then, and LoadScene wakes every top-level
		// scene object.
		Engine.LoadScene();
	}
}
