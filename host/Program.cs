// The start: builds the scene (with the argument ClearPlayerPrefs, after wiping the saved data),
// sends OnApplicationFocus(true) as a launch does, then reads typed commands until quit or end of
// input. Taps go through Input and the game's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;

public static class Program {
	const string usage = "tap, tap NAME, wait SECONDS, show, quit";

	public static void Main(string[] args) {
		Scene.Build(Array.IndexOf(args, "ClearPlayerPrefs") >= 0);
		Engine.Focus(true);
		Console.WriteLine("Started. Commands: " + usage);
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) {
			Console.Write(Run(line));
		}
	}

	/// <summary>Runs one command and returns what the host itself prints for it.</summary>
	public static string Run(string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 1 && words[0] == "tap") return Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		if (words.Length == 2 && words[0] == "tap") return TapButton(words[1]);
		if (words.Length == 1 && words[0] == "show") return Show();
		if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0f) {
			for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Engine.Frame();
			return "";
		}
		return words.Length == 0 ? "" : "Unknown command: " + line.Trim() + " (commands: " + usage + ")\n";
	}

	static Camera uiCam => MenuController.menuCInstance.uiCam;

	static bool OnScreen(Transform t) {
		Vector3 p = uiCam.WorldToScreenPoint(t.position);
		return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height && p.z > 0f;
	}

	// On screen and not covered: a tap on it reaches it.
	static bool Reachable(Transform t) {
		return OnScreen(t) && Physics.Raycast(uiCam.ScreenPointToRay(uiCam.WorldToScreenPoint(t.position)), out RaycastHit hit, 100f) && hit.transform == t;
	}

	static bool InUi(Transform t) {
		while (t != null && t != Scene.ui) t = t.parent;
		return t != null;
	}

	static string Tap(Vector3 screenPoint) {
		Engine.Tap(screenPoint);
		Engine.Frame();
		return "";
	}

	static string TapButton(string name) {
		CustomButton button = Array.Find(UnityEngine.Object.FindObjectsOfType<CustomButton>(), b => b.tag == "Button" && b.gameObject.name == name);
		if (button == null) return "No active button " + name + "\n";
		if (!OnScreen(button.transform)) return name + " is not on screen\n";
		return Tap(uiCam.WorldToScreenPoint(button.transform.position));
	}

	/// <summary>Labels with their text, the buttons a tap reaches, and during a round what lies ahead of the ball.</summary>
	static string Show() {
		var text = new StringBuilder("labels:");
		foreach (TextMeshPro label in UnityEngine.Object.FindObjectsOfType<TextMeshPro>()) {
			if (label.text != "" && (!InUi(label.transform) || OnScreen(label.transform))) text.Append(" " + label.gameObject.name + " \"" + label.text + "\"");
		}
		text.Append("\nbuttons:");
		foreach (CustomButton button in UnityEngine.Object.FindObjectsOfType<CustomButton>()) {
			if (button.tag == "Button" && Reachable(button.transform)) text.Append(" " + button.gameObject.name);
		}
		text.Append("\n");
		GameController game = GameController.gameCInstance;
		if (!game.gameOver) {
			Vector3 ball = game.playerBall.transform.position;
			text.Append("ball: lane " + Lane(ball) + "\n");
			var ahead = new List<(float distance, string what)>();
			foreach (Transform obstacle in game.obstacleList) ahead.Add((obstacle.position.z - ball.z, "obstacle lane " + Lane(obstacle.position)));
			foreach (Transform gem in game.gemList) ahead.Add((gem.position.z - ball.z, "gem lane " + Lane(gem.position)));
			GameObject finish = GameObject.FindGameObjectWithTag("Finish");
			if (finish != null) ahead.Add((finish.transform.position.z - ball.z, "finish"));
			ahead.RemoveAll(a => a.distance < 0f);
			ahead.Sort();
			// The nearest few, and the finish wherever it is.
			for (int i = 0; i < ahead.Count; i++) {
				if (i < 6 || ahead[i].what == "finish") text.Append("  " + ahead[i].what + ", " + Math.Round(ahead[i].distance) + " ahead\n");
			}
		}
		return text.ToString();
	}

	// Left or right of the middle of the floor under that point.
	static string Lane(Vector3 p) {
		float middle = 0f;
		foreach (Transform floor in GameController.gameCInstance.floorList) {
			if (floor.position.z <= p.z) middle = floor.position.x;
		}
		return p.x < middle ? "left" : "right";
	}
}
