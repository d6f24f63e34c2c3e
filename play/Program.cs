// The start: builds the scene, then runs frames and reads commands from standard input, one a line; the end of
// input quits. Arguments are the inspector's start flags. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// The hook only reports the level index; nothing here builds a scene for it.
		Engine.levelLoaded = level => Console.WriteLine("level " + level + " loaded");
		Scene.Build(args);
		string line;
		while ((line = Console.ReadLine()) != null) Run(line, Console.Out);
		Engine.Quit();
	}

	/// <summary>
	/// Parsed with the invariant culture, so "0.5" reads the same on every locale; text that is not
	/// a number throws out of Run.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	public static void Run(string line, TextWriter output) {
		// The line is split at its first space only, so the command is the first word and
		// everything after it, trimmed, is one argument.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
		case "": break;
		// Run steps whole frames of 0.02 s: "wait 1" steps 50 frames and "wait 0.005" steps none.
		case "wait": Engine.Run(Number(rest)); break;
		// Keys, buttons and the click are cleared after the one frame stepped here, so each such
		// command presses for exactly one frame. Steer, mouse and aim set held input and step no
		// frame.
		case "key": Engine.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Engine.Step(); break;
		case "jump": Engine.buttons.Add("Jump"); Engine.Step(); break;
		case "steer": Engine.axes["Horizontal"] = Number(rest); break;
		case "click": Engine.click = true; Engine.Step(); break;
		case "mouse":
			// Copies made by Instantiate carry the "(Clone)" suffix. The first active object with
			// a matching name wins.
			GameObject target = Engine.SceneObjects().FirstOrDefault(go => go.active && (go.name == rest || go.name == rest + "(Clone)"));
			if (target == null) output.WriteLine("no object " + rest);
			else Engine.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
			break;
		case "aim":
			// Only the first and last pieces are used, so extra spaces do no harm: "3  -6" splits
			// into "3", "" and "-6", which aims at (3, 0, -6) on the floor plane.
			string[] xz = rest.Split(' ');
			Engine.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(xz[0]), 0, Number(xz[xz.Length - 1])));
			break;
		case "status": Status(output); break;
		case "save": output.WriteLine(LoadSave.Instance.SaveLevel()); break;
		case "gizmos": Engine.DrawGizmos(); break;
		default: output.WriteLine("unknown command: " + line); break;
		}
	}

	static void Status(TextWriter output) {
		GameManager game = GameManager.Instance;
		output.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + (game == null ? "" : " mode " + game.mode + " level " + game.currentLevel));
		if (game != null) output.WriteLine(game.playerControl == null ? "player dead" : "player " + game.playerControl.transform.position + " heading " + game.playerControl.transform.eulerAngles.y);
		output.WriteLine("texts: " + string.Join(" ", Engine.SceneObjects()
			.Select(go => go.GetComponent<TextMesh>())
			.Where(text => text != null && text.gameObject.active && text.text != "")
			.Select(text => "\"" + text.text.Replace("\n", "\\n") + "\"")));
		output.WriteLine("prefs: " + (File.Exists(Engine.prefsFile) ? string.Join(" ", File.ReadAllLines(Engine.prefsFile).Select(l => l.Replace('\t', '='))) : ""));
	}
}
