/*
 * Checks saved progress through GameModel: closet items that are equipped, shown and carried into
 * a race, values that survive World.Restart, new bests and achievements reported to Social.Scores
 * and Social.Progress, clearing data, the Play Games client chosen per platform, and the mapping
 * from model keys to platform ids. Most tests start from World.Fresh, change the model directly,
 * then read the model, PlayerPrefs or the text captured by World.Printed. Restart checks look at a
 * new GameModel instance, so anything asserted there must come from stored data.
 */
using System;
using System.Text.RegularExpressions;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

/// <summary>The closet, saved progress, the platform's boards and the Play Games client (jobs 11, 12, 13, 15).</summary>
public class ProgressTests
{
	// Job 11
	[Fact]
	public void Closet_ClickedGearIsEquippedShownAndUsedInTheNextRace()
	{
		World.Fresh();
		Engine.LoadScene("Title");
		// An item may have its button on a child.
		GameObject sombrero = new GameObject("Hat_Sombrero");
		// Slot 2 of hatItems is replaced so the closet holds a hat whose clickable button sits on
		// a child object rather than on the item itself.
		World.Get<EquipmentController>("EquipmentCloset").hatItems[2] = sombrero.AddComponent<EquipmentItem>();
		GameObject button = new GameObject("Hat_SombreroButton");
		button.transform.parent = sombrero.transform;
		button.AddComponent<tk2dUIItem>();
		Engine.Step(1f / 60f);
		foreach (string item in new[] { "Hat_SombreroButton", "Board_Rocket", "Weapon_Wrench", "Trick_Superbro" }) {
			Program.Click(item);
		}
		GameModel m = World.Model;
		Assert.Equal(Hats.Sombrero, m.EquippedHat);
		Assert.Equal(Boards.Rocket, m.EquippedBoard);
		Assert.Equal(Weapons.Wrench, m.EquippedWeapon);
		Assert.Equal(Tricks.Superbro, m.EquippedTrick);
		Assert.Equal("Sombrero", World.Clip("Hat"));
		Assert.Equal("Rocket", World.Clip("PlayerBoard"));
		Assert.Equal("Wrench", World.Clip("Weapon"));

		World.Load("Practice");
		SurferController p = World.Get<SurferController>("Player");
		Assert.Equal("Sombrero", World.Clip("Hat"));
		Assert.Equal("Rocket", World.Clip("PlayerBoard"));
		// The Rocket board is expected to give a top speed of 1500 and the Superbro trick to set
		// knowsTrick.
		Assert.Equal(1500f, p.topSurfSpeed);
		Assert.True(p.knowsTrick);
		World.Wait(1);
		Seagull gull = World.Get<Seagull>("Seagull1");
		// Putting the gull 20 to the right of and 10 above the player lets the left-plus-right key
		// press hit it, for one smash and 400 trick points.
		gull.transform.position = p.transform.position + new Vector3(20, 10, 0);
		Engine.KeyDown(KeyCode.LeftArrow);
		Engine.KeyDown(KeyCode.RightArrow);
		World.Wait(0.1f);
		Assert.Equal(1, m.gullsSmashed);
		Assert.Equal(400, p.totalTrickPoints);
		World.NoErrors();
	}

	// Job 12
	[Fact]
	public void SavedProgress_SurvivesARestart()
	{
		World.Fresh();
		World.Load("Title");
		Program.Click("Board_Dolphin");
		GameModel m = World.Model;
		m.Day = 3;
		m.HighestScore = 900;
		m.BestTrick = 400;
		m.HasHat = true;
		m.BeatSurfer(SurferID.Biff);
		m.hasDoneBunkDialog.Set(true);
		// Restart yields a new model (checked by NotSame), so each value below must have been
		// persisted.
		World.Restart();

		GameModel n = World.Model;
		Assert.NotSame(m, n);
		Assert.Equal(3, n.Day);
		Assert.Equal(900, n.HighestScore);
		Assert.Equal(400, n.BestTrick);
		Assert.True(n.HasHat);
		// HasHat was set while no hat was equipped, so the red bandanna is equipped; the Dolphin
		// board clicked before the restart is kept too.
		Assert.Equal(Hats.RedBandanna, n.EquippedHat);
		Assert.Equal(Boards.Dolphin, n.EquippedBoard);
		Assert.True(n.HasBeatenSurfer(SurferID.Biff));
		Assert.Equal(1, n.NumBeatSurfers);
		Assert.True(n.hasDoneBunkDialog.Get());
		// A flag that was never set reads false after the reload.
		Assert.False(n.hasDoneTipsDialog.Get());
	}

	// Job 13
	[Fact]
	public void Platform_NewBestsAndItemsReported_BoardsShown_UnmappedIdRefused()
	{
		World.Fresh();
		World.Load("Practice");
		World.Jump(World.Get<SurferController>("Player"), KeyCode.LeftArrow, KeyCode.RightArrow, 0);
		Assert.True(World.Until(() => Engine.LoadedScene == "SurfResults", 90));
		GameModel m = World.Model;
		Assert.True(m.HighestScore > 0);
		Assert.Equal(m.HighestScore, Social.Scores["LEADERBOARD_ID_HIGHSCORE"]);
		Assert.Equal(m.BestTrick, Social.Scores["LEADERBOARD_ID_BESTTRICK"]);
		m.HasWrench = true;
		// Setting HasWrench reports its achievement at 100 percent at once.
		Assert.Equal(100.0, Social.Progress["ACHIEVEMENT_ID_GOT_WRENCH"]);

		string boards = World.Printed(GameCenterUtil.OpenLeaderboards);
		Assert.Contains("LEADERBOARD_ID_HIGHSCORE " + m.HighestScore, boards);
		Assert.Contains("LEADERBOARD_ID_BESTTRICK " + m.BestTrick, boards);

		// An unmapped key prints the warning and posts nothing, so only the two boards from the
		// race stay in Social.Scores.
		string refused = World.Printed(() => m.Leaderboard("weeklyScore", 50));
		Assert.Contains("Warning: Android GameCenter ID not set! weeklyScore", refused);
		Assert.Equal(2, Social.Scores.Count);
		World.NoErrors();
	}

	// Job 15
	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, false)]
	[InlineData(RuntimePlatform.WindowsPlayer, false)]
	[InlineData(RuntimePlatform.OSXEditor, false)]
	[InlineData(RuntimePlatform.Android, true)]
	[InlineData(RuntimePlatform.IPhonePlayer, true)]
	public void PlayGamesClientFactory_DesktopClientOffTheDevice_RefusesOnIt(RuntimePlatform platform, bool refused)
	{
		// Application.platform is global state, so it is restored in finally for later tests.
		RuntimePlatform old = Application.platform;
		try {
			Application.platform = platform;
			if (refused) {
				// Device platforms throw; desktop and editor platforms get a DummyClient.
				Assert.Throws<InvalidOperationException>(() => PlayGamesClientFactory.GetPlatformPlayGamesClient());
			}
			else {
				Assert.IsType<DummyClient>(PlayGamesClientFactory.GetPlatformPlayGamesClient());
			}
		}
		finally {
			Application.platform = old;
		}
	}

	[Fact]
	public void BestScore_KeptOnlyWhenHigher_EachNewBestReported()
	{
		World.Fresh();
		GameModel m = World.Model;
		m.HighestScore = 500;
		string printed = World.Printed(() => {
			// A lower value and an equal one neither replace the best nor print a leaderboard
			// report; only 501 updates the board.
			m.HighestScore = 300;
			m.HighestScore = 500;
		});
		Assert.Equal(500, m.HighestScore);
		Assert.Equal(500, PlayerPrefs.GetInt("highestScore"));
		Assert.Equal(500, Social.Scores["LEADERBOARD_ID_HIGHSCORE"]);
		Assert.DoesNotContain("Leaderboard", printed);
		m.HighestScore = 501;
		Assert.Equal(501, Social.Scores["LEADERBOARD_ID_HIGHSCORE"]);
	}

	[Theory]
	[InlineData(EquipmentType.Hat, 0, 1, "ACHIEVEMENT_ID_NEW_HAT")] // the red bandanna
	[InlineData(EquipmentType.Hat, 3, 3, "ACHIEVEMENT_ID_NEW_HAT")] // the top hat stays on
	[InlineData(EquipmentType.Board, 0, 1, "ACHIEVEMENT_ID_SURFBOARD")]
	[InlineData(EquipmentType.Trick, 0, 1, "ACHIEVEMENT_ID_NEW_TRICK")]
	[InlineData(EquipmentType.Weapon, 0, 1, "ACHIEVEMENT_ID_GOT_WRENCH")]
	[InlineData(EquipmentType.Weapon, 4, 4, "ACHIEVEMENT_ID_GOT_WRENCH")]
	public void NewItem_EquipsItsDefaultOnlyWhenNoneIsEquipped_AchievementOnce(EquipmentType kind, int equipped, int expected, string achievement)
	{
		World.Fresh();
		GameModel m = World.Model;
		// slot and give are picked by kind so a single theory covers all four item types.
		PersistedIntProperty slot = kind == EquipmentType.Hat ? m.equippedHat : kind == EquipmentType.Board ? m.equippedBoard
			: kind == EquipmentType.Trick ? m.equippedTrick : m.equippedWeapon;
		Action give = kind == EquipmentType.Hat ? () => m.HasHat = true : kind == EquipmentType.Board ? () => m.HasBoard = true
			: kind == EquipmentType.Trick ? (Action)(() => m.KnowsTrick = true) : () => m.HasWrench = true;
		// Trace: with slot 0 the first give equips item 1; with 3 or 4 already equipped the slot
		// keeps that value.
		slot.Set(equipped);
		string printed = World.Printed(() => {
			// Giving twice checks that the achievement's event is printed only once.
			give();
			give();
		});
		Assert.Equal(expected, slot.Get());
		Assert.Equal(100.0, Social.Progress[achievement]);
		Assert.Single(Regex.Matches(printed, "Flurry event Achievement_"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Clearing_AllDataOrBeatenRivals_EmptiesOnlyThat(bool all)
	{
		World.Fresh();
		GameModel m = World.Model;
		m.Day = 3;
		m.HighestScore = 900;
		m.HasHat = true;
		m.hasDoneTipsDialog.Set(true);
		m.BeatSurfer(SurferID.Biff);
		m.BeatSurfer(SurferID.SurfAce);
		if (all) {
			m.ClearAllData();
		}
		else {
			m.ClearBeatSurferData();
		}
		World.Restart();
		// Both the old model and the reloaded one are checked, so clearing must change the model
		// in memory and the stored data alike.
		foreach (GameModel model in new[] { m, World.Model }) {
			Assert.Equal(0, model.NumBeatSurfers);
			Assert.False(model.HasBeatenSurfer(SurferID.Biff));
			// ClearBeatSurferData keeps day 3, score 900, the hat and the tips flag; ClearAllData
			// zeroes them all and leaves Hats.None equipped.
			Assert.Equal(all ? 0 : 3, model.Day);
			Assert.Equal(all ? 0 : 900, model.HighestScore);
			Assert.Equal(!all, model.HasHat);
			Assert.Equal(all ? Hats.None : Hats.RedBandanna, model.EquippedHat);
			Assert.Equal(!all, model.hasDoneTipsDialog.Get());
		}
	}

	[Theory]
	[InlineData("highestScore", "LEADERBOARD_ID_HIGHSCORE")]
	[InlineData("bestTrick", "LEADERBOARD_ID_BESTTRICK")]
	[InlineData("bestSunsetTime", "LEADERBOARD_ID_SUNSET_TIME")]
	[InlineData("sweetNewHat", "ACHIEVEMENT_ID_NEW_HAT")]
	[InlineData("newSurfboard", "ACHIEVEMENT_ID_SURFBOARD")]
	[InlineData("learnedNewTrick", "ACHIEVEMENT_ID_NEW_TRICK")]
	[InlineData("gotWrench", "ACHIEVEMENT_ID_GOT_WRENCH")]
	[InlineData("beatSurfAce", "ACHIEVEMENT_ID_BEAT_SURF_ACE")]
	[InlineData("birdSmasher", "ACHIEVEMENT_ID_BIRD_SMASHER")]
	[InlineData("HighestScore", null)] // keys are case-sensitive
	[InlineData("LEADERBOARD_ID_HIGHSCORE", null)] // a platform id is no key
	public void GameCenterID_MapsEachKey_RefusesOthersWithWarning(string key, string expected)
	{
		string printed = World.Printed(() => Assert.Equal(expected, Constants.GetGameCenterID(key)));
		// The warning is printed exactly when no id is returned.
		Assert.Equal(expected == null, printed.Contains("Warning: Android GameCenter ID not set! " + key));
	}
}
