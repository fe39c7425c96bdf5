using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine is static, so each test starts from a fresh world: no objects, saved progress in a new
/// file, no GameModel, and the static state the game keeps put back.
/// </summary>
static class World
{
	const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	static string prefsFile;

	static World()
	{
		typeof(Program).GetField("fast", Statics).SetValue(null, true);
		Scenes.Register();
	}

	public static GameModel Model { get { return GameModel.GetInstance(); } }

	public static void Fresh(int seed = 1)
	{
		Engine.Reset();
		if (prefsFile != null) {
			File.Delete(prefsFile);
		}
		prefsFile = Path.Combine(Path.GetTempPath(), "surf-test-" + Guid.NewGuid().ToString("N") + ".prefs");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		SetStatic(typeof(GameModel), "_instance", null);
		SurfGameController.instance = null;
		SetStatic(typeof(SurferController), "lastChatTime", -100f);
		SetStatic(typeof(SurferController), "lastChatMessage", null);
		SetStatic(typeof(MultiPeerConnectivity), "_inited", false);
		SetStatic(typeof(MultiPeerConnectivity), "helperObject", null);
		foreach (string e in new[] { "OnPeerConnect", "OnPeerDisconnect", "OnData" }) {
			SetStatic(typeof(MultiPeerConnectivity), e, null);
		}
		MultiPeerConnectivity.connectedPeers.Clear();
		((Dictionary<string, long>)GetStatic(typeof(Social), "scores")).Clear();
		((Dictionary<string, double>)GetStatic(typeof(Social), "progress")).Clear();
		UnityEngine.Random.InitState(seed);
	}

	/// <summary>A restart: what was saved is read back from the file into a new GameModel.</summary>
	public static void Restart()
	{
		PlayerPrefs.Save();
		string copy = prefsFile + ".restarted";
		File.Copy(prefsFile, copy, true);
		File.Delete(prefsFile);
		prefsFile = copy;
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", copy);
		SetStatic(typeof(GameModel), "_instance", null);
	}

	public static object GetStatic(Type type, string field) { return type.GetField(field, Statics).GetValue(null); }
	public static void SetStatic(Type type, string field, object value) { type.GetField(field, Statics).SetValue(null, value); }

	/// <summary>Builds the scene and runs its first frame, as the Player does.</summary>
	public static void Load(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Step(1f / 60f);
	}

	public static void Wait(float seconds) { Program.Wait(seconds); }

	/// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
	public static bool Until(Func<bool> condition, float maxSeconds)
	{
		for (int i = 0; i < maxSeconds * 60; i++) {
			if (condition()) {
				return true;
			}
			Engine.Step(1f / 60f);
		}
		return condition();
	}

	public static void Hold(KeyCode key, Func<bool> until, float maxSeconds)
	{
		Engine.KeyDown(key);
		Until(until, maxSeconds);
		Engine.KeyUp(key);
	}

	/// <summary>
	/// A jump as the player makes it with the keys: turn up until it flies, spin by the angle given,
	/// then steer along the flight so that the board lands the way it moves.
	/// </summary>
	public static void Jump(SurferController s, KeyCode left, KeyCode right, float spin)
	{
		Hold(left, () => s.angle > 1f, 5);
		Until(() => s.inAir, 5);
		float start = s.angle;
		Hold(left, () => s.angle > start + spin || !s.inAir, 5);
		KeyCode held = KeyCode.None;
		for (int i = 0; i < 600 && s.inAir; i++) {
			double off = Math.IEEERemainder(s.angle - Math.Atan2(s.launchVector.y, s.launchVector.x), 2 * Math.PI);
			KeyCode want = off > 0.03 ? right : off < -0.03 ? left : KeyCode.None;
			if (want != held) {
				if (held != KeyCode.None) {
					Engine.KeyUp(held);
				}
				if (want != KeyCode.None) {
					Engine.KeyDown(want);
				}
				held = want;
			}
			Engine.Step(1f / 60f);
		}
		if (held != KeyCode.None) {
			Engine.KeyUp(held);
		}
		Engine.Step(1f / 60f);
	}

	public static GameObject Obj(string name) { return GameObject.Find(name); }

	public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	public static string Text(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<tk2dTextMesh>().text;
	}

	public static string Clip(string name) { return Get<tk2dSpriteAnimator>(name).CurrentClip.name; }

	/// <summary>What the game prints while the action runs.</summary>
	public static string Printed(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter captured = new StringWriter();
		Console.SetOut(captured);
		try {
			action();
		}
		finally {
			Console.SetOut(old);
		}
		return captured.ToString();
	}

	public static void NoErrors() { Assert.Empty(Engine.Exceptions); }
}
