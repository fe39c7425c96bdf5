/*
 * Runs lobby and nearby-session checks against a second Player process, launched through dotnet
 * with its own device name, prefs file and port and fed a script on standard input. The in-process
 * side becomes the other player through AsPlayer, which resets the world and sets the same
 * environment variables. RealUntil steps the engine one 1/60 s frame per 16 ms of wall-clock time,
 * so both processes advance together. Each test finally splits the other process's output on the
 * scene dump header to check what it saw at each show.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Two players on this machine (jobs 10 and 14): this test is one, a second Player process is the
/// other, each on the clock. Each test has its own port range.
/// </summary>
public class LobbyTests
{
	/// <summary>A second Player in the lobby, fed its script; what it prints is kept as it comes.</summary>
	sealed class OtherPlayer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		/// <summary>
		/// Temp file passed to the child as PLAYERPREFS_FILE and deleted in Dispose.
		/// </summary>
		readonly string prefs = Path.GetTempFileName();

		public OtherPlayer(string name, int port, string script)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + " MultiplayerLobby") {
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			start.Environment["DEVICE_NAME"] = name;
			start.Environment["PLAYERPREFS_FILE"] = prefs;
			start.Environment["NEARBY_PORT"] = port.ToString();
			process = Process.Start(start);
			// Output lines arrive on another thread; the lock keeps appends and the Output getter
			// from overlapping.
			process.OutputDataReceived += (sender, e) => {
				lock (output) {
					output.AppendLine(e.Data);
				}
			};
			process.BeginOutputReadLine();
			// Writing the whole script and closing stdin marks its end for the child.
			process.StandardInput.Write(script);
			process.StandardInput.Close();
		}

		public string Output {
			get {
				lock (output) {
					return output.ToString();
				}
			}
		}

		/// <summary>
		/// Waits at most 50 ms, so it can be polled inside RealUntil without holding up frames.
		/// </summary>
		public bool Exited() { return process.WaitForExit(50); }

		public void Dispose()
		{
			if (!process.HasExited) {
				process.Kill();
			}
			process.Dispose();
			File.Delete(prefs);
		}
	}

	/// <summary>Frames paced by the clock, until the condition holds.</summary>
	static bool RealUntil(Func<bool> condition, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition()) {
			// The limit is wall-clock seconds, not frames: each pass steps one frame and sleeps 16
			// ms, so 15 s allows at most about 937 passes.
			if (clock.Elapsed.TotalSeconds > seconds) {
				return false;
			}
			Engine.Step(1f / 60f);
			Thread.Sleep(16);
		}
		return true;
	}

	static void AsPlayer(string name, int port, Action test)
	{
		World.Fresh();
		Environment.SetEnvironmentVariable("DEVICE_NAME", name);
		Environment.SetEnvironmentVariable("NEARBY_PORT", port.ToString());
		try {
			test();
		}
		finally {
			// Runs even when an assertion throws, so the next test starts with no search running
			// and the variables unset.
			NearbySessions.EndSearching();
			Environment.SetEnvironmentVariable("DEVICE_NAME", null);
			Environment.SetEnvironmentVariable("NEARBY_PORT", null);
		}
	}

	// Job 10
	[Fact]
	public void Lobby_TwoPlayersSeeEachOtherAndReady_BackLeavesForTitle()
	{
		AsPlayer("Alice", 47810, () => {
			World.Load("MultiplayerLobby");
			// Bob's shows fall before and after his Ready and Back clicks; the two dumps are
			// checked once he exits.
			using (OtherPlayer bob = new OtherPlayer("Bob", 47810, "wait 4\nshow\nclick Ready\nwait 4\nshow\nclick Back\nwait 1\n")) {
				Assert.True(RealUntil(() => World.Text("PlayerName2") == "Bob", 15));
				Assert.Equal("StandFront", World.Clip("Player2"));
				Assert.Null(World.Obj("Waiting"));
				Program.Click("Ready");
				Assert.Equal("HOLD ON", World.Text("ReadyText"));
				Assert.True(RealUntil(() => World.Clip("Player2") == "PodiumWin", 10));
				Program.Click("Back");
				Assert.True(RealUntil(() => Engine.LoadedScene == "Title", 5));
				// After leaving for the title, all three MultiPeerConnectivity event hooks must be
				// unset.
				Assert.All(new[] { "OnPeerConnect", "OnPeerDisconnect", "OnData" }, e => Assert.Null(World.GetStatic(typeof(MultiPeerConnectivity), e)));
				Assert.True(RealUntil(() => bob.Exited(), 15));
				// Text before the first header plus one piece per show, so two shows give three
				// pieces.
				string[] shows = bob.Output.Split("--- MultiplayerLobby");
				Assert.Equal(3, shows.Length);
				Assert.Contains("PlayerName2: \"Alice\"", shows[1]);
				Assert.Contains("Player2: anim PodiumWin", shows[1]);
				Assert.DoesNotContain("Player2:", shows[2]);
				Assert.Contains("Scene Title", shows[2]);
			}
			World.NoErrors();
		});
	}

	// Job 14
	[Fact]
	public void GameCenterSessions_SearchSendAndEndReachAnotherPlayer()
	{
		AsPlayer("Carol", 47830, () => {
			GameCenterUtil.BeginSearching("surfbros");
			using (OtherPlayer dave = new OtherPlayer("Dave", 47830, "wait 3\nshow\nwait 3\nshow\n")) {
				Assert.True(RealUntil(() => dave.Output.Contains("Peer connected"), 15));
				// A condition that is never true just runs frames for 0.3 s before sending; the
				// false result is ignored.
				RealUntil(() => false, 0.3f);
				GameCenterUtil.SendData("Ready", true);
				Assert.True(RealUntil(() => dave.Output.Contains("--- MultiplayerLobby"), 10));
				GameCenterUtil.EndSearching();
				Assert.True(RealUntil(() => dave.Exited(), 15));
				string[] shows = dave.Output.Split("--- MultiplayerLobby");
				Assert.Equal(3, shows.Length);
				Assert.Contains("PlayerName2: \"Carol\"", shows[1]);
				Assert.Contains("Player2: anim PodiumWin", shows[1]);
				Assert.DoesNotContain("Player2:", shows[2]);
				Assert.Contains("Waiting: \"WAITING FOR PLAYERS...\"", shows[2]);
			}
		});
	}
}
