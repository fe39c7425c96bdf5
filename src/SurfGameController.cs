/*
 * Runs one surfing round. It tracks the player's score and place against the other surfers, drives
 * the music and wave audio, the pause state and a blinking hint, and at the end writes results to
 * the shared GameModel and switches scene. Awake publishes the static instance and opens a timed
 * analytics event for the mode through StartSession. Start resets points and starts audio. Update
 * re-sorts the surfers every frame, first by height for draw order and then by score for placing.
 * AdvanceGame, GotoMainMenu and OnClickRestart each close the analytics event through EndSession
 * and set gameover, which blocks later pausing and a second AdvanceGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SurfGameController : MonoBehaviour {
	public static SurfGameController instance = null;

	/// <summary>
	/// Indexed by the last digit of a number, so 22 gives index 2 and "nd"; 11 to 13 are handled
	/// separately in AppendOrdinalSuffix.
	/// </summary>
	public static string[] SuffixLookup = { "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th" };

	// Customization
	public float timeUntilShowInstruct = 10f;
	public Vector3 bonusTextShift = new Vector3(0f, -30f, 0f);
	public float waveLoopVolume = 0.2f;
	public AudioClip[] backgroundMusic;
	public AudioClip waveLoopClip;
	public AudioClip pauseSound;

	/// <summary>
	/// Handle to the looping wave sound; pausing lowers its volume and unpausing restores it to
	/// waveLoopVolume.
	/// </summary>
	public SoundKit.SKSound waveLoop = null;
	/// <summary>
	/// Set in Awake; Update measures the instruction blink window (2 to 7 seconds) from this time.
	/// </summary>
	private float startupTime;
	public GameObject instructText;
	// End Customization

	[SerializeField]
	public GameObject bonusTextPrefab = null;

	[SerializeField]
	tk2dTextMesh pointsText = null;

	[SerializeField]
	tk2dTextMesh highestPointsText = null;

	[SerializeField]
	tk2dTextMesh placeText = null;

	[SerializeField]
	public tk2dCamera camera2D = null;

	[SerializeField]
	public SurferController player = null;

	[SerializeField]
	SurferController playerTwo = null;

	[SerializeField]
	PlayerSurfer playerSurfer = null;

	[SerializeField]
	SurferController surfAce = null;

	[SerializeField]
	GameObject pauseMenu = null;

	[SerializeField]
	GameObject inputsObject = null;

	[SerializeField]
	SunsetRaceController sunsetRaceController = null;

	public GameObject pauseButton = null;

	public List<SurferController> surfers = new List<SurferController>();

	public List<Seagull> seagulls = new List<Seagull>();

	private int _points = 0;

	int highestPoints = 0;

	public BonusText lastBonusText = null;

	/* Begin member variables set by other objects */
	public SurfMode gameplayMode = SurfMode.None;
	/* End member variables set by other objects */

	bool showInstructions = false;

	bool gameover = false;

	public bool IsStoryMode {
		get {
			return gameplayMode == SurfMode.Story;
		}
	}

	public bool IsHead2Head {
		get {
			return gameplayMode == SurfMode.Head2Head;
		}
	}

	public bool IsPractice {
		get {
			return gameplayMode == SurfMode.Practice;
		}
	}

	public bool IsSunsetRace {
		get {
			return gameplayMode == SurfMode.SunsetRace;
		}
	}


	public int Points {
		get {
			return _points;
		}
		set {
			// Negative values are clamped, so setting -50 stores 0. The value is also pushed into
			// player.totalTrickPoints, which keeps Update's equality check from firing again.
			_points = Mathf.Max(0, value);
			player.totalTrickPoints = _points;
			if (pointsText != null) {
				pointsText.text = _points.ToString();
			}
			bool showSurfAce = true;
			if (GameModel.GetInstance().hasWrenchedSurfAce) {
				showSurfAce = false;
			}
			if (GameModel.GetInstance().StoryModeWinCount > 0) {
				showSurfAce = false;
			}

			// Only when the ace has not been wrenched and no story win exists. The ace's total is
			// raised to at least the new value plus 10 to 999 (the integer Range upper bound is
			// exclusive), so it stays ahead of the player.
			if (showSurfAce && surfAce != null) {
				surfAce.totalTrickPoints = Mathf.Max(surfAce.totalTrickPoints, value + UnityEngine.Random.Range(10, 1000));
			}

			// Running maximum for the round; only the field initializer resets it.
			highestPoints = Mathf.Max(_points, highestPoints);
			if (highestPointsText != null) {
				highestPointsText.text = highestPoints.ToString();
			}
		}
	}

	public static string AppendOrdinalSuffix(int number) {
		// Tens 11 to 13 take "th" whatever the last digit is: 112 gives "112th", while 21 gives
		// "21st".
		if ((number % 100) >= 11 && (number % 100) <= 13) {
			return number + "th";
		}
		return number + SuffixLookup[number % 10];
	}

	public void AddSurfer(SurferController surfer) {
		surfers.Add(surfer);
	}

	void Awake() {
		Fader.GetInstance();
		instance = this;
		startupTime = Time.time;
		if (pauseMenu != null) {
			pauseMenu.SetActive(false);
		}
		// StartSession reads gameplayMode here in Awake, so only a mode set before Awake is logged
		// and copied to GameModel.
		StartSession();
	}

	// Use this for initialization
	void Start () {
		GameModel model = GameModel.GetInstance();
		if (gameplayMode != SurfMode.None) {
			Points = 0;
			// Snapshot of the records before EndSession can overwrite them at round end.
			model.highestScoreOnStart = model.HighestScore;
			model.bestTrickOnStart = model.BestTrick;
		}
		if (backgroundMusic.Length > 0) {
			// bgmIndex carries over between rounds, so tracks rotate. With 3 clips, an index of 4
			// picks clip 1. The music starts silent and fades in over one second.
			AudioClip clip = backgroundMusic[GameModel.GetInstance().bgmIndex % backgroundMusic.Length];
			GameModel.GetInstance().bgmIndex++;
			SoundKit.instance.playBackgroundMusic(clip, true);
			SoundKit.instance.backgroundSound.Volume = 0;
			SoundKit.instance.backgroundSound.fadeIn(1f);
		}

		if (waveLoopClip != null) {
			waveLoop = SoundKit.instance.playSoundLooped(waveLoopClip);
			waveLoop.Volume = waveLoopVolume;
		}

		// The hint is shown only while no high score has been recorded yet.
		if (model.HighestScore <= 0) {
			showInstructions = true;
		}

		// Tested after bgmIndex was incremented, so the two players swap starting positions every
		// other round.
		if (IsHead2Head && model.bgmIndex % 2 == 0) {
			Vector3 temp = player.transform.position;
			player.transform.position = playerTwo.transform.position;
			playerTwo.transform.position = temp;
		}
	}

	void Update() {
		// Sorts by height, highest first, so lower surfers get higher sorting orders and draw on
		// top. The difference is cast to int, so surfers less than one unit apart compare equal.
		surfers.Sort((SurferController one, SurferController two) => {
			return (int)(two.transform.position.y - one.transform.position.y);
		});
		for (int i = 0; i < surfers.Count; i++) {
			surfers[i].sprite.SortingOrder = i;
		}
		
		if (gameplayMode == SurfMode.None) {
			return;
		}
		
		// Re-sorts by score, highest first, so index 0 becomes place 1.
		SortSurfersByScore();

		int count = 0;
		for (int i = 0; i < surfers.Count; i++) {
			surfers[i].place = i + 1;
			if (surfers[i].onBoard) {
				count += 1;
			}
		}

		if (placeText != null) {
			placeText.text = AppendOrdinalSuffix(player.place);
		}
				
		// Picks up points the player earned directly; the setter then mirrors them to the UI and
		// the surf ace.
		if (Points != player.totalTrickPoints) {
			Points = player.totalTrickPoints;
		}

		if (instructText != null) {
			GameModel gameModel = GameModel.GetInstance();
			if (showInstructions) {
				// The first jump ends the hint for the rest of the round.
				if (player.inAir) {
					showInstructions = false;
				}
				if (Time.time - startupTime > 2f && Time.time - startupTime <= 7f) {
					float rate = 10f;
					// (sin + 1) * 2 ranges from 0 to 4 and floors to 0 only when sin < -0.5, so
					// the hint is off for a third of each cycle of about 0.63 seconds.
					bool blinkOn = (Mathf.FloorToInt((Mathf.Sin(Time.time * rate) + 1f) * 2f) > 0);
					instructText.SetActive(blinkOn);
				} 
			} else {
				instructText.SetActive(false);
			}
		}
	}

	void SortSurfersByScore() {
		surfers.Sort((SurferController one, SurferController two) => {
			// Integer subtraction gives a descending order by points.
			return (two.totalTrickPoints - one.totalTrickPoints);
		});
	}
	
	public void AdvanceGame() {
		// Makes the end-of-round work run once, even if AdvanceGame is called repeatedly.
		if (gameover) return;
		gameover = true;
		EndSession();
		GameModel model = GameModel.GetInstance();
		model.results = new List<SurferResult>();
		model.lastPlayerScore = player.totalTrickPoints;
		SortSurfersByScore();
		SoundKit.instance.backgroundSound.fadeOut(0.5f);
		if (IsStoryMode) {
			foreach (SurferController surfer in surfers) {
				model.results.Add(new SurferResult() { name = surfer.surferName, score = surfer.totalTrickPoints, id = surfer.surferID});
			}
			model.recentlyBeatenOpponent = SurferID.None;
			// The list is sorted by score, so this walks from the lowest score upward. With A 500,
			// You 400, B 300 and C 100, where C is already beaten, the pick is B. The player never
			// matches because its score is not below itself.
			for (int i = surfers.Count - 1; i >= 0; i--) {
				bool score = surfers[i].totalTrickPoints < player.totalTrickPoints;
				bool overall = model.HasBeatenSurfer(surfers[i].surferID);
				if (score && !overall) {
					model.recentlyBeatenOpponent = surfers[i].surferID;
					break;
				}
			}
			Fader.GetInstance().FadeAndSwitch(null, Constants.RESULTS_SCENE);
		}
		else if (IsHead2Head) {
			// A tie lists Player One first.
			if (player.totalTrickPoints >= playerTwo.totalTrickPoints) {
				model.results.Add(new SurferResult() { name = "Player One", score = player.totalTrickPoints, id = SurferID.You});
				model.results.Add(new SurferResult() { name = "Player Two", score = playerTwo.totalTrickPoints, id = SurferID.PlayerTwo});
			} else {
				model.results.Add(new SurferResult() { name = "Player Two", score = playerTwo.totalTrickPoints, id = SurferID.PlayerTwo});
				model.results.Add(new SurferResult() { name = "Player One",  score = player.totalTrickPoints, id = SurferID.You});
			}
			Fader.GetInstance().FadeAndSwitch(null, Constants.RESULTS_SCENE);
		} else if (IsPractice) {
			model.results.Add(new SurferResult() { name = "You",  score = player.totalTrickPoints, id = SurferID.You});
			Fader.GetInstance().FadeAndSwitch(null, Constants.RESULTS_SCENE);
		} else if (IsSunsetRace) {
			// The sunset race records elapsed seconds rather than a score.
			model.results.Add(new SurferResult() { name = "You",  numSeconds = sunsetRaceController.TotalSeconds, id = SurferID.You});
			Fader.GetInstance().FadeAndSwitch(null, Constants.RESULTS_SCENE);
		} else {
		}
	}

	private bool isPaused = false;
	public bool IsPaused {
		get {
			return isPaused;
		}
	}

	public void Pause() {
		_Pause();
	}

	/// <summary>
	/// Each call toggles the state. With tweakAudio false, the music and wave volumes are left
	/// alone.
	/// </summary>
	public void _Pause(bool tweakAudio = true) {
		if (gameover) return;
		isPaused = !isPaused;

		if (isPaused) {
			if (pauseSound != null) {
				SoundKit.instance.playSound(pauseSound);
			}

			if (tweakAudio) {
				SoundKit.instance.backgroundSound.Volume = 0.2f;
			
				if (waveLoop != null) {
					waveLoop.Volume = 0.1f;
				}
			}
			
			// A time scale of 0 freezes scaled time. Hiding the inputs object blocks play input
			// while the menu is up.
			Time.timeScale = 0f;
			if (pauseMenu != null) {
				pauseMenu.SetActive(true);
			}
			if (inputsObject != null) {
				inputsObject.SetActive(false);
			}
		} else {
			if (tweakAudio) {
				SoundKit.instance.backgroundSound.Volume = 1f;
			
				if (waveLoop != null) {
					waveLoop.Volume = waveLoopVolume;
				}
			}
			
			Time.timeScale = 1f;
			if (pauseMenu != null) {
				pauseMenu.SetActive(false);
			}
			if (inputsObject != null) {
				inputsObject.SetActive(true);
			}
		}
	}

	public void GotoMainMenu() {
		EndSession(true);
		// Bails only a surfer who is riding and not airborne.
		if (player.onBoard && !player.inAir) {
			player.Bail();
		}
		Fader.GetInstance().FadeAndSwitch(null, Constants.TITLE_SCENE);
		// Called before gameover is set, because _Pause returns at once once gameover is true.
		// Since it toggles, this resumes a paused game and restores a time scale of 1.
		_Pause(false);
		gameover = true;
	}

	public void OnClickRestart() {
		EndSession(true, true);
		if (player.onBoard && !player.inAir) {
			player.Bail();
		}
		// Head2Head has no branch here, so restarting it switches no scene.
		if (gameplayMode == SurfMode.Story) {
			Fader.GetInstance().FadeAndSwitch(null, Constants.STORY_SCENE);
		} else if (gameplayMode == SurfMode.Practice) {
			Fader.GetInstance().FadeAndSwitch(null, Constants.PRACTICE_SCENE);
		} else if (gameplayMode == SurfMode.SunsetRace) {
			Fader.GetInstance().FadeAndSwitch(null, Constants.SUNSET_RACE_SCENE);
		}
		_Pause(false);
		gameover = true;
	}

	void OnApplicationPause(bool p) {
		// Pauses when the app is backgrounded. The isPaused check matters because Pause toggles
		// and would otherwise unpause.
		if (p && !isPaused && gameplayMode != SurfMode.None) {
			Pause();
		}
	}

	void StartSession() {
		GameModel model = GameModel.GetInstance();
		model.gullsSmashed = 0;

		if (IsHead2Head) {
			GameModel.GetInstance().gameplayMode = SurfMode.Head2Head;
			Flurry.LogEvent("Head2Head", true);
		} else if (IsStoryMode) {
			GameModel.GetInstance().gameplayMode = SurfMode.Story;
			Flurry.AddParameter ("Day", GameModel.GetInstance().Day + 1);
			Flurry.AddParameter ("StoryWins", GameModel.GetInstance().StoryModeWinCount);
			Flurry.AddParameter ("SurfersBeaten", GameModel.GetInstance().NumBeatSurfers);
			Flurry.LogEvent("Story", true);
		} else if (IsPractice) {
			GameModel.GetInstance().gameplayMode = SurfMode.Practice;
			Flurry.LogEvent("Practice", true);
		} else if (IsSunsetRace) {
			GameModel.GetInstance().gameplayMode = SurfMode.SunsetRace;
			Flurry.LogEvent("SunsetRace", true);
		}
	}

	/// <summary>
	/// When quit is true, the bird-smasher award and the record updates are skipped; restart only
	/// adds an analytics parameter.
	/// </summary>
	void EndSession(bool quit = false, bool restart = false) {
		GameModel model = GameModel.GetInstance();
		
		Flurry.AddParameter("Quit", quit);
		Flurry.AddParameter("Restart", restart);
		Flurry.AddParameter("Score", player.totalTrickPoints);
		Flurry.AddParameter("GullsStunned", model.gullsSmashed);
		
		// Counts gulls from this round only, since StartSession zeroes gullsSmashed.
		if (model.gullsSmashed >= Constants.BIRD_SMASHER_COUNT && !quit) {
			model.IsBirdSmasher = true;
		}

		if (IsHead2Head) {
			Flurry.AddParameter("P2Score", playerTwo.totalTrickPoints);
			Flurry.EndTimedEvent("Head2Head");
		} else if (IsStoryMode) {
			Flurry.EndTimedEvent("Story");
		} else if (IsPractice) {
			Flurry.EndTimedEvent("Practice");
		} else if (IsSunsetRace) {
			Flurry.EndTimedEvent("SunsetRace");
		}
		if (!quit) {
			if (gameplayMode == SurfMode.Story || gameplayMode == SurfMode.Practice) {
				if (Points > model.HighestScore) {
					model.HighestScore = Points;
				}
				if (player.highestTrickPoints > model.BestTrick) {
					model.BestTrick = player.highestTrickPoints;
				}
			} else if (gameplayMode == SurfMode.SunsetRace) {
				// A larger TotalSeconds is treated as the better sunset time.
				if (sunsetRaceController.TotalSeconds > model.BestSunsetTime) {
					model.BestSunsetTime = sunsetRaceController.TotalSeconds;
				}
			}
		}
	}
}
