/*
 * Drives the results, bunkhouse and game-over scenes without a window, the way the command-line
 * player does: clicks by object name, key presses, and waits until a condition holds within a
 * limit. Each test begins with World.Fresh, sets GameModel fields to choose its case before
 * loading a scene, and most end with World.NoErrors. The tests depend on the names the scene
 * builders give, such as Result1, Accept, Rock and Continue.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Results, the evening and game over (jobs 7 to 9), and the rules of the evening.</summary>
public class EveningTests
{
	static bool InScene(string scene) { return Engine.LoadedScene == scene; }

	// Job 7
	[Fact]
	public void Results_RankingBestsAndPodium_DayAdvances_ExitGoesToTitle()
	{
		// Loading Game and waiting up to 90 plays a whole race through to the results. One more
		// frame then lets the results texts fill in.
		World.Fresh();
		World.Load("Game");
		Assert.True(World.Until(() => InScene("SurfResults"), 90));
		Engine.Step(1f / 60f);
		GameModel m = World.Model;
		Assert.Equal(1, m.Day);
		for (int i = 0; i < 6; i++) {
			SurferResult r = m.results[i];
			Assert.Equal(SurfGameController.AppendOrdinalSuffix(i + 1) + " " + r.name, World.Text("Result" + (i + 1)));
			Assert.Equal(r.score.ToString(), World.Text("ResultScore" + (i + 1)));
			// First place poses PodiumWin, second and third PodiumLose, and the rest StandFront.
			// Only the player's row uses the gradient.
			Assert.Equal(i == 0 ? "PodiumWin" : i < 3 ? "PodiumLose" : "StandFront", World.Clip(r.id.ToString()));
			Assert.Equal(r.id == SurferID.You, World.Get<tk2dTextMesh>("Result" + (i + 1)).useGradient);
		}
		Assert.True(m.HighestScore > 0);
		// After a first race the bests are new, so only the NEW texts show and the plain HighScore
		// cannot be found.
		Assert.Equal("NEW " + m.HighestScore, World.Text("NewHighScore"));
		Assert.Null(World.Obj("HighScore"));
		Assert.Equal("NEW " + m.BestTrick, World.Text("NewBestTrick"));

		Program.Click("Exit");
		Assert.True(World.Until(() => InScene("Title"), 5));
		World.NoErrors();
	}

	/// <summary>Moves the evening on as the player does: accept, throw rock, continue. Returns the match played.</summary>
	static RockPaperScissorsController PlayEvening(string nextScene)
	{
		RockPaperScissorsController match = null;
		// Each check makes at most one click, preferring Accept, then Rock, then Continue. The
		// dialog is therefore accepted before the match, and Continue is pressed only when neither
		// of the others can be found.
		Assert.True(World.Until(() => {
			if (World.Obj("Accept") != null) {
				Program.Click("Accept");
			}
			else if (World.Obj("Rock") != null) {
				match = World.Get<RockPaperScissorsController>("RockPaperScissors");
				Program.Click("Rock");
			}
			else if (World.Obj("Continue") != null) {
				Program.Click("Continue");
			}
			return InScene(nextScene);
		}, 120));
		return match;
	}

	// Job 8
	[Theory]
	[InlineData(DialogSequenceID.BeatAxle, SurferID.Axle, 0, "BEST OF 3", "ACHIEVEMENT_ID_NEW_HAT", "Game")]
	[InlineData(DialogSequenceID.BeatSergio, SurferID.Sergio, 1, "BEST OF 3", "ACHIEVEMENT_ID_NEW_TRICK", "Game")] // rigged after a loss
	[InlineData(DialogSequenceID.BeatSurfAce, SurferID.SurfAce, 0, "BEST OF 7", "ACHIEVEMENT_ID_BEAT_SURF_ACE", "GameOver")]
	public void Evening_DialogThenMatchWonForTheItem_ThenNextScene(DialogSequenceID dialog, SurferID talker, int losses,
		string series, string achievement, string nextScene)
	{
		// The dialog and the loss count are set before loading, so the bunkhouse opens straight
		// onto that talker.
		World.Fresh();
		GameModel m = World.Model;
		m.nextBunkhouseDialog = dialog;
		m.consecutiveRPSlosses = losses;
		World.Load("BunkHouse");
		World.Wait(1f);
		Assert.Equal(talker.GetFaceSpriteName(), World.Get<tk2dSprite>("Face").spriteName);
		// The text half a second later must extend the earlier text, showing it types out. Space
		// then finishes it, and Continue becomes available.
		string early = World.Text("DialogText");
		World.Wait(0.5f);
		string later = World.Text("DialogText");
		Assert.StartsWith(talker.GetSurferName() + ":\n", early);
		Assert.True(later.Length > early.Length && later.StartsWith(early));
		Engine.PressKey(KeyCode.Space);
		World.Wait(0.1f);
		Assert.NotNull(World.Obj("Continue"));

		// Every case must end in a rigged player win, the achievement at 100 and the loss streak
		// reset to 0. The talker counts as beaten except SurfAce, whose win leads to GameOver.
		RockPaperScissorsController match = PlayEvening(nextScene);
		Assert.Equal(series, match.seriesText.text);
		Assert.True(match.riggedPlayerWin);
		Assert.Equal(100.0, Social.Progress[achievement]);
		Assert.Equal(talker != SurferID.SurfAce, m.HasBeatenSurfer(talker));
		Assert.Equal(0, m.consecutiveRPSlosses);
		World.NoErrors();
	}

	[Fact]
	public void TestDialog_AcceptRunsTheActionItemThenGoesOn()
	{
		World.Fresh();
		Engine.LoadScene("BunkHouse");
		// The bunkhouse controller is disabled, so it opens no dialog of its own and TestDialog
		// runs alone.
		World.Get<BunkHouseController>("BunkHouse").enabled = false;
		Engine.Step(1f / 60f);
		// Run as the editor runs its context menu.
		typeof(DialogSystem).GetMethod("TestDialog", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(World.Get<DialogSystem>("DialogSystem"), null);
		Assert.True(World.Until(() => {
			if (World.Obj("Accept") != null) {
				Program.Click("Accept");
			}
			else if (World.Obj("Continue") != null) {
				Program.Click("Continue");
			}
			return World.Text("DialogText").StartsWith("You clicked yes.");
		}, 30));
		World.NoErrors();
	}

	// Job 9
	[Fact]
	public void GameOver_ExitAfterDelay_CountsWinClearsRivalsAndDay()
	{
		World.Fresh();
		GameModel m = World.Model;
		// One beaten rival and day 4 are set up so that exiting can be seen to clear both and
		// count one story win.
		m.BeatSurfer(SurferID.Axle);
		m.Day = 4;
		World.Load("GameOver");
		// Exit cannot be found at 3.8 s but can be clicked by 4.1 s.
		World.Wait(3.8f);
		Assert.Null(World.Obj("Exit"));
		World.Wait(0.3f);
		Program.Click("Exit");
		Assert.True(World.Until(() => InScene("Title"), 5));
		Assert.Equal(1, m.StoryModeWinCount);
		Assert.Equal(0, m.NumBeatSurfers);
		Assert.Equal(0, m.Day);
		World.NoErrors();
	}

	[Theory]
	[InlineData(RPSThrow.Rock, RPSThrow.Rock, RPSResult.Tie)]
	[InlineData(RPSThrow.Rock, RPSThrow.Paper, RPSResult.PlayerLose)]
	[InlineData(RPSThrow.Rock, RPSThrow.Scissors, RPSResult.PlayerWin)]
	[InlineData(RPSThrow.Paper, RPSThrow.Rock, RPSResult.PlayerWin)]
	[InlineData(RPSThrow.Paper, RPSThrow.Paper, RPSResult.Tie)]
	[InlineData(RPSThrow.Paper, RPSThrow.Scissors, RPSResult.PlayerLose)]
	[InlineData(RPSThrow.Scissors, RPSThrow.Rock, RPSResult.PlayerLose)]
	[InlineData(RPSThrow.Scissors, RPSThrow.Paper, RPSResult.PlayerWin)]
	[InlineData(RPSThrow.Scissors, RPSThrow.Scissors, RPSResult.Tie)]
	public void RockPaperScissors_CheckWin(RPSThrow player, RPSThrow opponent, RPSResult expected)
	{
		// CheckWin is called directly on the scene's controller, and the nine rows cover every
		// pair of throws.
		World.Fresh();
		Engine.LoadScene("BunkHouse");
		Assert.Equal(expected, World.Get<RockPaperScissorsController>("RockPaperScissors").CheckWin(player, opponent));
	}

	[Theory]
	[InlineData(true, false, 3, "Rock", true)]
	[InlineData(false, true, 3, "Paper", false)]
	[InlineData(true, false, 7, "Scissors", true)]
	[InlineData(false, true, 7, "Rock", false)]
	public void RockPaperScissors_RiggedSeriesAlwaysGoesTheRiggedWay(bool riggedWin, bool riggedLoss, int series, string choice, bool playerWins)
	{
		// Five seeds show that a rigged series goes its way whatever the random throws. The winner
		// ends with (series + 1) / 2 wins: 2 of 3 or 4 of 7.
		for (int seed = 1; seed <= 5; seed++) {
			World.Fresh(seed);
			Engine.LoadScene("BunkHouse");
			World.Get<BunkHouseController>("BunkHouse").enabled = false;
			RockPaperScissorsController rps = World.Get<RockPaperScissorsController>("RockPaperScissors");
			rps.riggedPlayerWin = riggedWin;
			rps.riggedPlayerLoss = riggedLoss;
			rps.StartGame(series);
			Assert.True(World.Until(() => {
				if (World.Obj(choice) != null) {
					Program.Click(choice);
				}
				return !rps.gameRunning;
			}, 300));
			Assert.Equal(playerWins, rps.DidPlayerWin());
			Assert.Equal((series + 1) / 2, playerWins ? rps.wins : rps.losses);
		}
	}

	[Theory]
	[InlineData(SurferID.Biff, false, false, false, 100, 0, DialogSequenceID.BeatBiff)]
	[InlineData(SurferID.Slater, true, true, false, 500, 0, DialogSequenceID.BeatSlater)] // a beaten rival comes first
	[InlineData(SurferID.SurfAce, false, false, true, 100, 0, DialogSequenceID.None)] // outscoring Surf Ace names none
	[InlineData(SurferID.None, true, true, false, 500, 0, DialogSequenceID.BeatSurfAce)] // wrenched Surf Ace
	[InlineData(SurferID.None, false, true, false, 500, 0, DialogSequenceID.CoolItWrenchy)]
	[InlineData(SurferID.None, false, false, false, 200, 0, DialogSequenceID.SurfAceFirstDay)]
	[InlineData(SurferID.None, false, false, false, 199, 0, DialogSequenceID.None)]
	[InlineData(SurferID.None, false, false, true, 300, 0, DialogSequenceID.TipsAboutOtherSurfers)]
	[InlineData(SurferID.None, false, false, true, 300, 1, DialogSequenceID.None)] // tips only before any rival is beaten
	public void EveningDialog_ChosenOnContinue_FallbacksOnlyOnce(SurferID beaten, bool wrenchedAce, bool hasWrench, bool firstDayDone,
		int score, int rivalsBeaten, DialogSequenceID expected)
	{
		// Each case sets the story state that the results screen reads when Continue is clicked.
		World.Fresh();
		GameModel m = World.Model;
		m.gameplayMode = SurfMode.Story;
		m.recentlyBeatenOpponent = beaten;
		m.hasWrenchedSurfAce = wrenchedAce;
		m.HasWrench = hasWrench;
		m.hasDoneBunkDialog.Set(firstDayDone);
		m.lastPlayerScore = score;
		if (rivalsBeaten > 0) {
			m.BeatSurfer(SurferID.Axle);
		}
		// Continue is pressed on two fresh results screens. The first press must pick the expected
		// dialog and move to BunkHouse, or to Game when none is picked. The second, in cases with
		// no beaten rival and a dialog picked, must not pick that same dialog again.
		for (int time = 0; time < 2; time++) {
			World.Load("SurfResults");
			Program.Click("Continue");
			if (time == 0) {
				Assert.Equal(expected, m.nextBunkhouseDialog);
				Assert.True(World.Until(() => InScene(expected == DialogSequenceID.None ? "Game" : "BunkHouse"), 5));
			}
			else if (beaten == SurferID.None && expected != DialogSequenceID.None) {
				Assert.NotEqual(expected, m.nextBunkhouseDialog);
			}
		}
		World.NoErrors();
	}
}
