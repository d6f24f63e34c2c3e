/*
 * Builds one fresh scene per test: the constructor gives Engine a new temp prefs file holding the
 * given text, sends its log and level-load callbacks into the two lists, then builds the scene
 * from the flags. Do passes each command to Program.Run and returns their joined output. Engine's
 * state is static, so the assembly attribute turns off parallel tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene that play/ builds, with PlayerPrefs in a file of the test's own, driven by play/'s commands.
public class Game {
	public List<string> log = new List<string>();
	public List<int> levelsLoaded = new List<int>();

	public Game(string prefs, params string[] flags) {
		Engine.prefsFile = Path.GetTempFileName();
		File.WriteAllText(Engine.prefsFile, prefs ?? "");
		Engine.log = log.Add;
		Engine.levelLoaded = levelsLoaded.Add;
		Scene.Build(flags);
	}

	public string Do(params string[] commands) {
		StringWriter output = new StringWriter();
		foreach (string command in commands) Program.Run(command, output);
		return output.ToString();
	}

	public IEnumerable<string> Errors { get { return log.Where(line => line.StartsWith("Error")); } }

	public static GameObject Find(string name) {
		// Matches the exact name or a spawned copy named with "(Clone)"; All below matches spawned
		// copies only.
		return Engine.SceneObjects().FirstOrDefault(go => go.name == name || go.name == name + "(Clone)");
	}

	public static GameObject[] All(string name) {
		return Engine.SceneObjects().Where(go => go.name == name + "(Clone)").ToArray();
	}

	public static PlayerControl Player { get { return GameManager.Instance.playerControl; } }
}
