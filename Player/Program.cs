/*
 * Runs the game without a window as a command-line player. Main reads the arguments, registers and
 * loads the chosen scene, steps one frame, then passes each line of standard input to Run until
 * input ends, and saves the player prefs. Wait advances the engine in whole frames of 1/60 s and,
 * unless --fast is given, sleeps to keep in step with the real clock. Its pacing state, clock and
 * paced, carries across every Wait call. Click and Show search the engine's object list by name,
 * and the tests call them directly.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the named scene, then reads commands from standard
/// input (wait, down, up, press, click, background, show) and runs frames at 60 a second.
/// </summary>
static class Program
{
	const float FrameTime = 1f / 60f;
	static bool fast;
	static Stopwatch clock = Stopwatch.StartNew();
	static double paced;

	static int Main(string[] args)
	{
		string scene = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--seed") {
				// --seed takes the next argument as its number; if that argument is missing or not
				// an integer, an exception is thrown.
				UnityEngine.Random.InitState(int.Parse(args[++i]));
			}
			else if (args[i] == "--fast") {
				fast = true;
			}
			else {
				// Any other argument is taken as the scene, so when several are given the last one
				// wins.
				scene = args[i];
			}
		}
		// Scenes are registered before the name check, so the check and the usage text both see
		// the registered names.
		Scenes.Register();
		if (scene == null || !Engine.SceneNames.Contains(scene)) {
			Console.Error.WriteLine("usage: Player [--seed N] [--fast] SCENE, SCENE one of " + string.Join(", ", Engine.SceneNames));
			// Exit code 2 means bad usage; normal end of input returns 0.
			return 2;
		}
		Engine.SceneLoaded += name => Console.WriteLine("Scene " + name);
		Engine.LoadScene(scene);
		// One frame runs before the first command is read.
		Engine.Step(FrameTime);

		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line.Trim());
		}
		// This is reached only once standard input closes, and it saves whatever prefs the
		// commands changed.
		PlayerPrefs.Save();
		return 0;
	}

	public static void Run(string line)
	{
		// The line is split into at most two parts, the command and the rest, so an argument may
		// contain spaces: "click Play Again" gives click with "Play Again". Blank lines and lines
		// starting with # do nothing.
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "wait":
				// Invariant culture makes "0.5" parse the same in every locale. A malformed number
				// throws.
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "down":
				Engine.KeyDown(Key(arg));
				break;
			case "up":
				Engine.KeyUp(Key(arg));
				break;
			case "press":
				Engine.PressKey(Key(arg));
				break;
			case "click":
				Click(arg);
				break;
			case "background":
				// This only ever sends a pause with true; no command here resumes the game.
				Engine.ApplicationPause(true);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
	}

	/// <summary>Frames of game time; paced to the clock unless --fast.</summary>
	public static void Wait(float seconds)
	{
		// Seconds round to whole frames: 0.5 s gives 30 frames, 0.1 s gives 6, and anything under
		// 1/120 s gives none.
		int frames = (int)Math.Round(seconds / FrameTime);
		for (int i = 0; i < frames; i++) {
			Engine.Step(FrameTime);
			if (!fast) {
				// paced is the clock time the frame should end at, and it moves on 1/60 s per
				// frame. It is never allowed to fall more than 0.1 s behind the clock, so frames
				// run back to back for at most that long to catch up. Example: with paced at 1.0
				// and the clock at 1.5, paced becomes 1.4 and the frame does not sleep.
				paced = Math.Max(paced + FrameTime, clock.Elapsed.TotalSeconds - 0.1);
				double ahead = paced - clock.Elapsed.TotalSeconds;
				if (ahead > 0) {
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
		}
	}

	static KeyCode Key(string name)
	{
		// Parsing ignores case, so "space" and "Space" both give KeyCode.Space. An unknown name
		// throws.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>Clicks the button of that name, or else sends the message to the active objects whose game scripts have it.</summary>
	public static void Click(string name)
	{
		// Only active objects are searched, and among objects sharing the name the first one with
		// a tk2dUIItem is clicked.
		tk2dUIItem button = Engine.Objects.Where(g => g.name == name && g.activeInHierarchy)
			.Select(g => g.GetComponent<tk2dUIItem>()).FirstOrDefault(b => b != null);
		if (button != null) {
			button.SimulateClick();
			return;
		}
		// The fallback takes every active object with a component from the game's own assembly,
		// the one holding GameModel, that has an instance method of that name, public or not.
		// Engine and library components never qualify, and each matching object gets exactly one
		// SendMessage.
		GameObject[] receivers = Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponents<Component>().Any(c =>
			c.GetType().Assembly == typeof(GameModel).Assembly
			&& c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)).ToArray();
		// Nothing is sent in this case; the name is printed instead.
		if (receivers.Length == 0) {
			Console.WriteLine("Nothing to click: " + name);
		}
		foreach (GameObject go in receivers) {
			go.SendMessage(name);
		}
	}

	/// <summary>
	/// Prints a header with the scene and game time, then one line per active, visible object that
	/// shows something. That is its non-empty text; its current clip and frame, or else a sprite
	/// that is not fully transparent; and, for a surfer, its position, points, place and whether it
	/// is in the air or bailed.
	/// </summary>
	public static void Show()
	{
		Console.WriteLine("--- " + Engine.LoadedScene + " at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s ---");
		string last = null;
		int repeats = 0;
		// Objects with any hideFlags set are left out.
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy && g.hideFlags == HideFlags.None)) {
			string shown = "";
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if (text != null && text.text != "") {
				shown += " \"" + text.text.Replace("\n", "\\n") + "\"";
			}
			tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			// An animator with a clip wins over the sprite name, so an animated object prints its
			// clip and frame only.
			if (animator != null && animator.CurrentClip != null) {
				shown += " anim " + animator.CurrentClip.name + "#" + animator.CurrentFrame;
			}
			else if (sprite != null && sprite.spriteName != null && sprite.color.a > 0) {
				shown += " sprite " + sprite.spriteName;
			}
			SurferController surfer = go.GetComponent<SurferController>();
			if (surfer != null) {
				shown += " at " + go.transform.position + " points " + surfer.totalTrickPoints + " place " + surfer.place
					+ (surfer.inAir ? " in air" : "") + (surfer.onBoard ? "" : " bailed");
			}
			// Objects with nothing to show are skipped without resetting last, so two identical
			// objects separated by a silent one still count as one run.
			if (shown == "") {
				continue;
			}
			// Copies showing the same thing, such as coins, print once with their count.
			if (go.name + ":" + shown == last) {
				repeats++;
				continue;
			}
			// The previous run is printed before a new one begins; the final run is printed after
			// the loop.
			Print(last, repeats);
			last = go.name + ":" + shown;
			repeats = 1;
		}
		Print(last, repeats);
	}

	static void Print(string line, int count)
	{
		// last is null only when nothing has been collected yet. A count above one adds a suffix
		// such as " (x3)".
		if (line != null) {
			Console.WriteLine(line + (count > 1 ? " (x" + count + ")" : ""));
		}
	}
}
