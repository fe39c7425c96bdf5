/*
 * Drives the race scenes through the World and Engine helpers: story, practice, sunset,
 * head-to-head and the pause menu, then the rules under them: landing grades, spin scoring,
 * wave-break bails, ordinal suffixes, the coin frenzy and coin-group rewards. Tests start from
 * World.Fresh, seeded where random rivals or coin chunks must repeat, load a scene, then set
 * surfer fields directly or press keys and step frames. Results are read from model fields,
 * PlayerPrefs and active text meshes. ToResults and AnyText are the shared waits and text lookups.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The races (jobs 2 to 6) and the rules they rest on.</summary>
public class RaceTests
{
	static bool InScene(string scene) { return Engine.LoadedScene == scene; }

	static bool AnyText(Func<string, bool> match)
	{
		// Only active objects carrying a tk2dTextMesh are matched, so hidden labels never count.
		return Engine.Objects.Any(g => g.activeInHierarchy && g.GetComponent<tk2dTextMesh>() != null && match(g.GetComponent<tk2dTextMesh>().text));
	}

	/// <summary>Runs the race until its results show.</summary>
	static void ToResults()
	{
		Assert.True(World.Until(() => InScene("SurfResults"), 90));
		// One more frame after the results scene loads lets it run once before its texts are read.
		Engine.Step(1f / 60f);
	}

	// Job 2
	[Fact]
	public void StoryRace_TutorialThenKeysFlySpinAndLand_BailEndsRaceInResults()
	{
		World.Fresh(10);
		World.Load("Game");
		SurferController p = World.Get<SurferController>("Player");
		// Every rival except SurfAce starts with 100 to 199 trick points.
		Assert.All(SurfGameController.instance.surfers.Where(s => !s.isPlayer && s.surferID != SurferID.SurfAce), s => Assert.InRange(s.totalTrickPoints, 100, 199));
		World.Wait(1.5f);
		Assert.True(World.Model.hasDoneTutorial.Get());
		Assert.Equal(-380f, World.Obj("LeftThumb").transform.localPosition.x, 1);
		Assert.True(World.Until(() => p.trickController.activated && !p.inAir, 15));

		int before = p.totalTrickPoints;
		// Trace: one full turn scores 200 in the air (see Spins), and the x 2 landing doubles it
		// to the 400 gained.
		World.Jump(p, KeyCode.LeftArrow, KeyCode.RightArrow, 2 * Mathf.PI);
		Assert.True(p.onBoard);
		Assert.Contains(" 360 + ", World.Text("TrickText"));
		Assert.EndsWith(" LANDING", World.Text("TrickText"));
		Assert.EndsWith(" x 2", World.Text("TrickScore"));
		Assert.Equal(400, p.totalTrickPoints - before);
		Assert.Matches("^(1st|2nd|3rd|[4-6]th)$", World.Text("Place"));

		bool rivalFlew = false, rivalChatted = false;
		// The flags accumulate over frames, since a rival's flight or chat line may last only a
		// few frames.
		Assert.True(World.Until(() => {
			rivalFlew |= SurfGameController.instance.surfers.Any(s => !s.isPlayer && s.inAir);
			rivalChatted |= Engine.Objects.Any(g => g.name.EndsWith("ChatText") && g.activeInHierarchy && g.GetComponent<tk2dTextMesh>().text != "");
			return InScene("SurfResults");
		}, 90));
		Assert.True(rivalFlew && rivalChatted);
		GameModel m = World.Model;
		Assert.Equal(m.lastPlayerScore, m.HighestScore);
		Assert.Equal(m.HighestScore, PlayerPrefs.GetInt("highestScore"));
		Assert.Equal(400, m.BestTrick);
		Assert.Equal(6, m.results.Count);
		SurferResult last = m.results.Last();
		// The last-placed surfer counts as recently beaten only when the player outscored them;
		// otherwise the field is None.
		Assert.Equal(last.score < m.lastPlayerScore ? last.id : SurferID.None, m.recentlyBeatenOpponent);
		World.NoErrors();
	}

	[Fact]
	public void StoryRace_TrickTutorialDemoLandsOnTheBoard()
	{
		World.Fresh(3);
		World.Model.hasDoneTutorial.Set(true);
		World.Model.KnowsTrick = true;
		World.Load("Game");
		SurferController p = World.Get<SurferController>("Player");
		// Twelve seconds leave the trick tutorial demo time to run and end with the player back on
		// the board.
		World.Wait(12);
		Assert.True(World.Model.hasDoneTrickTutorial.Get());
		Assert.True(InScene("Game") && p.onBoard);
		Assert.True(p.totalTrickPoints > 0);
	}

	// Job 3
	[Fact]
	public void Practice_RaceAlone_ResultsListYou_ContinueStartsPracticeAgain()
	{
		World.Fresh();
		World.Load("Practice");
		Assert.Single(SurfGameController.instance.surfers);
		ToResults();
		Assert.Equal("1st You", World.Text("Result1"));
		Assert.Equal(World.Model.lastPlayerScore.ToString(), World.Text("ResultScore1"));
		// Result2 is blank because practice has only one surfer.
		Assert.Equal("", World.Text("Result2"));
		Program.Click("Continue");
		Assert.True(World.Until(() => InScene("Practice"), 5));
		World.NoErrors();
	}

	// Job 4
	[Fact]
	public void SunsetRace_ClockSunCoinsAndSky_TimeUpEndsWithTimeKept()
	{
		World.Fresh();
		World.Load("SunsetRace");
		SurferController p = World.Get<SurferController>("Player");
		SunsetRaceController sunset = World.Get<SunsetRaceController>("SunsetRace");
		CoinGenerator coins = World.Get<CoinGenerator>("CoinGenerator");
		World.Wait(3.5f);
		Assert.Equal("0:03", World.Text("Time"));
		Assert.True(sunset.currentValue < sunset.maxValue);
		Assert.Contains(coins.coinInstances, c => c.position.x > p.transform.position.x);

		// A decay of 400 per second drains the bar fast enough for time to run out within the
		// 30-second wait.
		sunset.decayPerSecond = 400;
		bool patterns = false, surfPath = false, refilled = false, tinted = false;
		float last = sunset.currentValue;
		Assert.True(World.Until(() => {
			patterns |= coins.coinInstances.Any(c => c.group != null && !c.group.rewardAirCoins);
			surfPath |= coins.coinInstances.Any(c => c.group != null && c.group.rewardAirCoins);
			// A rise over last frame's value counts as a refill from coins.
			refilled |= sunset.currentValue > last;
			last = sunset.currentValue;
			tinted |= World.Obj("SkyTint") != null;
			return !p.onBoard;
		}, 30));
		Assert.True(patterns && surfPath && refilled && tinted);
		Assert.Equal(0f, sunset.currentValue);
		Assert.Equal("TIME UP!", p.bailMessage);
		Assert.True(AnyText(t => t == "TIME UP!"));
		// The seconds survived are shown formatted as the score and stored as the best sunset
		// time.
		int seconds = sunset.TotalSeconds;
		Assert.True(seconds > 3);

		ToResults();
		Assert.Equal("1st You", World.Text("Result1"));
		Assert.Equal(TimeUtil.FormatSeconds(seconds), World.Text("ResultScore1"));
		Assert.Equal(seconds, World.Model.BestSunsetTime);
		Assert.Equal(seconds, PlayerPrefs.GetInt("bestSunsetTime"));
		World.NoErrors();
	}

	// Job 5
	[Fact]
	public void HeadToHead_PlayerTwoOnOwnKeys_ResultsRankBothByScore()
	{
		World.Fresh();
		World.Load("HeadToHead");
		SurferController one = World.Get<SurferController>("Player");
		SurferController two = World.Get<SurferController>("PlayerTwo");
		// Player two uses A and D; player one's angle staying 0 shows the two key sets stay apart.
		World.Jump(two, KeyCode.A, KeyCode.D, 0);
		Assert.True(two.onBoard);
		Assert.True(two.totalTrickPoints > 0);
		Assert.Equal(0f, one.angle);
		int score = two.totalTrickPoints;
		ToResults();
		Assert.Equal("1st Player Two", World.Text("Result1"));
		Assert.Equal(score.ToString(), World.Text("ResultScore1"));
		Assert.Equal("2nd Player One", World.Text("Result2"));
		World.NoErrors();
	}

	// Job 6
	[Fact]
	public void Race_PauseResumeBackgroundRestartAndMainMenu()
	{
		World.Fresh();
		Engine.LoadScene("Practice");
		World.Get<SurfGameController>("SurfGameController").waveLoopClip = null;
		Engine.Step(1f / 60f);
		SurfGameController game = SurfGameController.instance;
		Transform player = game.player.transform;
		World.Wait(1);
		Program.Click("PauseButton");
		Assert.True(game.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(World.Obj("PauseMenu"));
		float x = player.position.x;
		World.Wait(1);
		// With timeScale 0, a second of waiting leaves the player where it was.
		Assert.Equal(x, player.position.x);

		Program.Click("Resume");
		Assert.Null(World.Obj("PauseMenu"));
		World.Wait(0.5f);
		Assert.True(player.position.x > x);

		// Backgrounding the application pauses the race as well, so the Restart button is
		// reachable.
		Engine.ApplicationPause(true);
		Assert.True(game.IsPaused);
		Program.Click("Restart");
		// A new controller instance marks the reload, and the time scale is back to 1.
		Assert.True(World.Until(() => SurfGameController.instance != game, 5));
		Assert.Equal("Practice", Engine.LoadedScene);
		Assert.Equal(1f, Time.timeScale);
		World.Wait(1);

		Program.Click("PauseButton");
		Program.Click("MainMenu");
		Assert.True(World.Until(() => InScene("Title"), 5));
		Assert.Equal(1f, Time.timeScale);
		World.NoErrors();
	}

	/// <summary>Puts the player in the air just above the break line, falling along the flight angle.</summary>
	static SurferController FallingPlayer(float flight, float angle)
	{
		World.Load("Practice");
		World.Wait(0.2f);
		SurferController p = World.Get<SurferController>("Player");
		p.inAir = true;
		// The launch velocity has magnitude 300 along the flight angle; landing speed is that
		// magnitude times the grade's factor.
		p.launchVector = new Vector3(Mathf.Cos(flight), Mathf.Sin(flight), 0) * 300;
		p.launchX = p.transform.position.x;
		p.transform.position = new Vector3(p.launchX, 0.2f, 0);
		p.angle = angle;
		return p;
	}

	[Theory]
	[InlineData(-0.6f, -0.6f, false, false, 200, 1.02f)] // perfect: x2
	[InlineData(-0.6f, -0.6f, true, false, 300, 1.02f)] // perfect with a hat: x3
	[InlineData(-0.6f, -1.05f, false, false, 100, 0.9f)] // good
	[InlineData(-0.6f, -1.53f, false, false, 100, 0.7f)] // sketchy
	[InlineData(-0.6f, -1.97f, false, false, 0, 0f)] // too far off: bail
	[InlineData(-0.05f, 0.05f, false, false, 0, 0f)] // along the flight but facing up: bail
	[InlineData(-0.6f, -0.6f, false, true, 0, 0f)] // still holding the trick: bail
	public void Landing_GradedByAlignment(float flight, float angle, bool hat, bool holdingTrick, int points, float speedFactor)
	{
		World.Fresh();
		World.Model.HasHat = hat;
		SurferController p = FallingPlayer(flight, angle);
		p.currentTrickPoints = 100;
		if (holdingTrick) {
			p.knowsTrick = true;
			// Holding a trick at touchdown bails whatever the alignment.
			p.BeginTrick();
		}
		Engine.Step(1f / 60f);
		Assert.False(p.inAir);
		Assert.Equal(speedFactor > 0, p.onBoard);
		// Trace: flight -0.6 and angle -0.6 are aligned, so 100 points double to 200 and the speed
		// is 300 × 1.02 = 306; 0.45 off is good (×0.9), 0.93 off is sketchy (×0.7), and 1.37 off
		// bails.
		Assert.Equal(points, p.totalTrickPoints);
		if (p.onBoard) {
			Assert.Equal(p.launchVector.magnitude * speedFactor, p.surfSpeed, 2);
		}
	}

	[Theory]
	[InlineData(0.5f, 100)] // air 50 + 180 50
	[InlineData(1f, 200)] // + 360 100
	[InlineData(2f, 400)] // + 720 200
	[InlineData(3f, 700)] // + 1080 300
	[InlineData(-1f, 150)] // backwards: no 180
	public void Spins_ScoreByCountInTheAir(float turns, int points)
	{
		World.Fresh();
		World.Load("Practice");
		World.Wait(0.2f);
		SurferController p = World.Get<SurferController>("Player");
		// Starting low on the wave at 0.6 radians and speed 400 sends the player up into the air.
		p.transform.position = new Vector3(p.transform.position.x, -3, 0);
		p.angle = 0.6f;
		p.surfSpeed = 400;
		Assert.True(World.Until(() => p.inAir, 1));
		float step = Math.Sign(turns) * 0.3f;
		// Trace: one turn takes ceil((2π + 0.05) / 0.3) = 22 steps of 0.3, or 6.6 radians, just
		// past a full turn.
		for (int i = 0; i < Math.Ceiling((Math.Abs(turns) * 2 * Math.PI + 0.05) / 0.3); i++) {
			p.angle += step;
			Engine.Step(1f / 60f);
		}
		// One more frame lets the last spin count while the player is still airborne.
		Engine.Step(1f / 60f);
		Assert.True(p.inAir);
		// Points are 50 for the air, 50 for a 180 and 100 per 360; backwards turns earn no 180, so
		// -1 turn gives 150.
		Assert.Equal(points, p.currentTrickPoints);
		Assert.Equal(points.ToString(), World.Text("TrickScore"));
	}

	[Theory]
	[InlineData(-100f, -150f, false, true)] // behind the break on the wave
	[InlineData(100f, -150f, false, false)] // ahead of it
	[InlineData(-100f, 100f, true, false)] // behind it but flying
	[InlineData(100f, -460f, false, true)] // below the wave's bottom
	public void WaveBreak_BailsSurferBehindItOnTheWave(float dx, float y, bool flying, bool bails)
	{
		World.Fresh();
		World.Load("Practice");
		World.Wait(0.5f);
		SurferController p = World.Get<SurferController>("Player");
		WaveController wave = World.Get<WaveController>("Wave");
		// dx is measured from the break line; -460 lies below the wave's bottom, so the player
		// bails even ahead of the break.
		p.transform.position = new Vector3(wave.waveBreakPosX + dx, y, 0);
		if (flying) {
			p.inAir = true;
			p.launchX = p.transform.position.x;
			p.launchVector = new Vector3(200, 100, 0);
		}
		Engine.Step(1f / 60f);
		Assert.Equal(bails, !p.onBoard);
	}

	[Theory]
	[InlineData(1, "1st")]
	[InlineData(2, "2nd")]
	[InlineData(3, "3rd")]
	[InlineData(4, "4th")]
	[InlineData(0, "0th")]
	[InlineData(11, "11th")]
	[InlineData(12, "12th")]
	[InlineData(13, "13th")]
	[InlineData(21, "21st")]
	[InlineData(22, "22nd")]
	[InlineData(103, "103rd")]
	[InlineData(111, "111th")]
	[InlineData(112, "112th")]
	public void Ordinals(int number, string expected)
	{
		// 11 to 13 and 111 to 112 take "th"; 21, 22 and 103 follow their last digit.
		Assert.Equal(expected, SurfGameController.AppendOrdinalSuffix(number));
	}

	[Fact]
	public void SunsetFrenzy_StartsPastTheBar_RunsItsLength_ThenTheBarDoubles()
	{
		World.Fresh();
		World.Load("SunsetRace");
		World.Wait(1);
		SurferController p = World.Get<SurferController>("Player");
		SunsetRaceController sunset = World.Get<SunsetRaceController>("SunsetRace");
		CoinGenerator coins = World.Get<CoinGenerator>("CoinGenerator");
		p.totalTrickPoints = 10000;
		Engine.Step(1f / 60f);
		// A score of exactly 10000 does not start the frenzy; it takes a score above the bar.
		Assert.False(sunset.isCoinFrenzy);

		p.totalTrickPoints = 10001;
		World.Wait(0.05f);
		Assert.True(sunset.isCoinFrenzy);
		Assert.Equal("COIN FRENZY!", World.Text("FrenzyLabel"));
		Assert.True(coins.coinInstances.Count >= 20);
		Assert.All(coins.coinInstances, c => Assert.Null(c.group));
		// The frenzy is still on 7.85 s after it began and over by 8.15 s; it then resets the
		// score to 0 and doubles the bar to 20000.
		World.Wait(7.8f);
		Assert.True(sunset.isCoinFrenzy);
		World.Wait(0.3f);
		Assert.False(sunset.isCoinFrenzy);
		Assert.Equal(0, p.totalTrickPoints);
		Assert.Equal(20000f, sunset.nextTrickReward);

		// 15000 is below the new 20000 bar, so no second frenzy starts.
		p.totalTrickPoints = 15000;
		World.Wait(0.5f);
		Assert.False(sunset.isCoinFrenzy);
		Assert.True(p.onBoard);
		World.NoErrors();
	}

	[Theory]
	[InlineData(true, "all", 1000, 1)] // a surf path chunk: all its coins, and so all its air coins
	[InlineData(true, "air", 500, 1)] // its air coins only
	[InlineData(true, "allButOne", 0, 1)] // one air coin missed
	[InlineData(false, "all", 500, 4)] // a pattern chunk (the arc, first with this seed) has no air reward
	[InlineData(false, "air", 0, 4)]
	public void CoinGroup_RewardedWhenAllItsCoinsAreTaken(bool surfPath, string take, int reward, int seed)
	{
		World.Fresh(seed);
		World.Load("SunsetRace");
		SurferController p = World.Get<SurferController>("Player");
		CoinGenerator coins = World.Get<CoinGenerator>("CoinGenerator");
		CoinGroup group = null;
		// Waits for an untouched group mixing air and non-air coins whose coins have all spawned,
		// so taking them can complete the group.
		Assert.True(World.Until(() => (group = coins.coinInstances.Select(c => c.group).FirstOrDefault(g => g != null
			&& g.rewardAirCoins == surfPath && g.coinsCollected == 0 && g.airCoinCount > 0 && g.airCoinCount < g.totalCoinCount
			&& coins.coinInstances.Count(c => c.group == g) == g.totalCoinCount)) != null, 60));
		BaseCoin[] taken = coins.coinInstances.Where(c => c.group == group && (take == "all" || c.isAirCoin)).ToArray();
		if (take == "allButOne") {
			// allButOne takes every coin in the group except the first air coin.
			taken = coins.coinInstances.Where(c => c.group == group).Except(taken.Take(1)).ToArray();
		}
		int before = p.totalTrickPoints;
		foreach (BaseCoin coin in taken) {
			// Moving both the stored position and the transform onto the player gets the coins
			// collected in the next frames.
			coin.position = coin.transform.position = p.transform.position;
		}
		World.Wait(0.05f);
		Assert.DoesNotContain(coins.coinInstances, c => taken.Contains(c));
		// Trace: a surf-path group taken whole gives 500 for all coins plus 500 for all air coins,
		// 1000; a pattern group gives only the 500.
		Assert.Equal(reward, p.totalTrickPoints - before);
		Assert.Equal(surfPath && take != "allButOne", AnyText(t => t == "ALL AIR COINS! +500"));
		Assert.Equal(take == "all", AnyText(t => t == "ALL COINS! +500"));
	}
}
