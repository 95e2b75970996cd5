using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

// The scene and the stand-ins are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene, an empty PlayerPrefs file and a seeded Random, with nothing answering NTP.</summary>
public abstract class GameTest : IDisposable {
	readonly string prefsFile = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		PlayerPrefs.filePath = prefsFile;
		Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:9");
		Console.SetOut(output);
		UnityEngine.Random.InitState(3);
		Engine.Clear();
	}

	public void Dispose() {
		Console.SetOut(console);
		File.Delete(prefsFile);
		Assert.Null(Engine.lastError);
	}

	protected static GameController Game => GameController.gameCInstance;
	protected static MenuController Menu => MenuController.menuCInstance;
	protected static Transform Ball => Game.playerBall.transform;

	/// <summary>What the game and the stand-ins have printed so far.</summary>
	protected string Output => output.ToString();
	protected int Printed(string text) { return Regex.Matches(Output, Regex.Escape(text)).Count; }

	protected static string Run(params string[] commands) {
		string printed = "";
		foreach (string command in commands) printed += Program.Run(command);
		return printed;
	}

	/// <summary>Starts as the host does; with consent, taps Awesome on the first-launch popup.</summary>
	protected static void Launch(Action beforeStart = null, bool consent = true) {
		Scene.Build();
		beforeStart?.Invoke();
		Engine.Focus(true);
		Run("wait 1.2");
		if (consent) Run("tap Awesome", "wait 1.5");
	}

	protected static void SaveItems(params int[] statuses) {
		int[] all = new int[100];
		statuses.CopyTo(all, 0);
		CryptoPlayerPrefsX.SetIntArray("ItemStatus", all);
	}

	protected static TextMeshPro Label(string name) {
		return Array.Find(UnityEngine.Object.FindObjectsOfType<TextMeshPro>(), l => l.gameObject.name == name);
	}

	protected static void RunUntil(Func<bool> done, float seconds = 30f) {
		for (int i = 0; i < seconds * 60f && !done(); i++) Engine.Frame();
		Assert.True(done());
	}

	protected static void Crash() {
		RunUntil(() => Game.gameOver);
		RunUntil(() => Menu.gameOver_screen.activeSelf);
		Run("wait 0.8");
	}

	// The nearest object ahead of the ball in its lane or the other one.
	static float Nearest(List<Transform> list, bool sameLane) {
		float nearest = float.MaxValue;
		foreach (Transform t in list) {
			float ahead = t.position.z - Ball.position.z;
			if (ahead > -2f && Math.Abs(t.position.x - Ball.position.x) < 2.75f == sameLane) nearest = Math.Min(nearest, ahead);
		}
		return nearest;
	}

	/// <summary>Plays with taps as a player would: away from an obstacle in the ball's lane, and towards gems when asked.</summary>
	protected static void Steer(Func<bool> done, bool toGems = false, float seconds = 40f) {
		int wait = 0;
		for (int i = 0; i < seconds * 60f && !done(); i++) {
			float blocked = Nearest(Game.obstacleList, true), other = Nearest(Game.obstacleList, false), gem = Nearest(Game.gemList, false);
			bool dodge = blocked < 60f && other > blocked, fetch = toGems && gem < 120f && other > gem + 10f && blocked > gem;
			if (wait-- <= 0 && !Game.gameOver && (dodge || fetch)) {
				Run("tap");
				wait = 20;
			} else {
				Engine.Frame();
			}
		}
		Assert.True(done());
	}
}

/// <summary>Answers NTP requests on a loopback port with the time it is given; NTP_SERVER points the game at it.</summary>
public sealed class NtpResponder : IDisposable {
	readonly System.Net.Sockets.UdpClient udp = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0));
	/// <summary>Seconds since 1900-01-01 (in 2023).</summary>
	public double seconds = 3_900_000_000d;

	public NtpResponder() {
		Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + ((System.Net.IPEndPoint)udp.Client.LocalEndPoint).Port);
		new System.Threading.Thread(Answer) { IsBackground = true }.Start();
	}

	void Answer() {
		try {
			while (true) {
				System.Net.IPEndPoint from = null;
				udp.Receive(ref from);
				byte[] reply = new byte[48];
				reply[0] = 0x1C;
				uint whole = (uint)seconds;
				for (int i = 0; i < 4; i++) reply[40 + i] = (byte)(whole >> (24 - 8 * i));
				udp.Send(reply, reply.Length, from);
			}
		} catch (Exception) {
			// closed by Dispose
		}
	}

	public void Dispose() { udp.Dispose(); }
}
