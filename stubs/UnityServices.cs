// Stand-in for the game engine's services (UnityEngine): time, input, log, gizmos, layers, the
// application and device, saved preferences in a file, and the social platform (sign-in, scores and
// achievements) kept in memory with the local user signed in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch clock = Stopwatch.StartNew();
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in pendingUp) {
				if (held.Remove(k)) {
					up.Add(k);
				}
			}
			pendingUp.Clear();
			foreach (KeyCode k in pendingDown) {
				if (held.Add(k)) {
					down.Add(k);
				}
			}
			pendingDown.Clear();
			pendingUp.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Clear()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			pendingDown.Clear();
			pendingUp.Clear();
			pressed.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		/// <summary>
		/// Draws nothing here, unlike Unity, where the line appears in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Both gizmo calls draw nothing here, while in Unity they appear in the Scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>A name not yet known takes the next free user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// An unknown name is added and gets a new index here, unlike Unity, which returns -1
			// for a layer name that is not defined.
			if (!names.Contains(layerName)) {
				names.Add(layerName);
			}
			return names.IndexOf(layerName);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16
	}

	public static class Application
	{
		/// <summary>The desktop this runs on; a host may set it.</summary>
		public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Always false here, while Unity reports true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>Loads at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
	}

	public static class SystemInfo
	{
		/// <summary>The machine's name, or the DEVICE_NAME setting.</summary>
		public static string deviceName { get { return Environment.GetEnvironmentVariable("DEVICE_NAME") ?? Environment.MachineName; } }
	}

	/// <summary>
	/// Kept in one file, named by the PLAYERPREFS_FILE setting (player.prefs by default). It is read
	/// again when the setting names another file.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string loadedPath;

		static Dictionary<string, string> Values {
			get {
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "player.prefs";
				if (path != loadedPath) {
					loadedPath = path;
					values = File.Exists(path)
						? File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			File.WriteAllLines(loadedPath ?? "player.prefs", Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	/// <summary>
	/// The platform's sign-in, leaderboards and achievements, kept in memory: the local user counts as
	/// signed in, each board keeps its best score and each achievement its progress.
	/// </summary>
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return true; } }
		}

		static Dictionary<string, long> scores = new Dictionary<string, long>();
		static Dictionary<string, double> progress = new Dictionary<string, double>();

		public static ILocalUser localUser { get; } = new LocalUser();
		public static IReadOnlyDictionary<string, long> Scores { get { return scores; } }
		public static IReadOnlyDictionary<string, double> Progress { get { return progress; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) {
				scores[board] = score;
			}
			if (callback != null) {
				callback(true);
			}
		}

		public static void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			double old;
			progress[achievementID] = progress.TryGetValue(achievementID, out old) ? Math.Max(old, value) : value;
			if (callback != null) {
				callback(true);
			}
		}

		/// <summary>
		/// Prints each board's best score to the console instead of opening the platform's
		/// leaderboard view as Unity does.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards:" + (scores.Count == 0 ? " none" : ""));
			foreach (KeyValuePair<string, long> board in scores) {
				Console.WriteLine("  " + board.Key + " " + board.Value);
			}
		}
	}
}
