/*
 * Holds the game's player state as a lazily created singleton and keeps most of it in persistent
 * storage. Each persisted value is a property object created through BoolProperty or IntProperty,
 * which also adds it to a shared static list. Construction walks that list to load every value,
 * then rebuilds the beaten-surfer list from iCloud key-value storage. Unlock and record setters
 * also report achievements and leaderboard scores to Game Center through Unity's Social API. Plain
 * fields hold per-session state that is never saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SBiCloudKVSPlugin;

public class GameModel {
	static GameModel _instance;

	public GameModel()
	{
		// Instance field initializers run before this body, so every property of this instance is
		// already in persistedProperties when the loop below loads them.
		var startTime = Time.realtimeSinceStartup;
		foreach (var persistedProperty in persistedProperties) {
			persistedProperty.Load();
		}
		
		LoadSurfersBeaten();

		Debug.Log("State loaded. Took " + (Time.realtimeSinceStartup - startTime)*1000 + " ms");
	}

	/// <summary>
	/// Static, so it is initialized before any instance exists; the instance field initializers
	/// below can register into it.
	/// </summary>
	private static List<PersistedProperty> persistedProperties = new List<PersistedProperty>();

	/// <summary>
	/// Not thread-safe; it relies on being called from Unity's main thread.
	/// </summary>
	public static GameModel GetInstance() 
	{
		if (_instance == null) {
			_instance = new GameModel();
		}
		return _instance;
	}

	private PersistedIntProperty day = IntProperty("day");
	public int Day {
		get { return day.Get(); }
		set { day.Set(value); }
	}

	private PersistedIntProperty highestScore = IntProperty("highestScore");
	public int HighestScore {
		get { return highestScore.Get(); }
		// Only raises the record: with 120 stored, setting 100 does nothing, while setting 150
		// stores it and reports 150 to the leaderboard.
		set {
			if (value > HighestScore) {
				highestScore.Set(value);
				Leaderboard(Constants.HIGHSCORE_LEADERBOARD, value);
			}
		}
	}

	private PersistedIntProperty bestTrick = IntProperty("bestTrick");
	public int BestTrick {
		get { return bestTrick.Get(); }
		set {
			if (value > BestTrick) {
				bestTrick.Set(value);
				Leaderboard(Constants.BESTTRICK_LEADERBOARD, value);
			}
		}
	}

	/// <summary>
	/// Not persisted; it lasts only as long as this instance.
	/// </summary>
	public int lastPlayerScore = -1;

	private PersistedIntProperty bestSunsetTime = IntProperty("bestSunsetTime");
	public int BestSunsetTime {
		get { return bestSunsetTime.Get(); }
		set {
			if (value > BestSunsetTime) {
				bestSunsetTime.Set(value);
				Leaderboard(Constants.SUNSET_TIME_LEADERBOARD, value);
			}
		}
	}
	
	public SurfMode gameplayMode;

	public bool showPlayOnTitle = true;

	private PersistedBoolProperty hasHat = BoolProperty("hasHat");
	public bool HasHat {
		get { return hasHat.Get(); }
		// The achievement fires only on a false-to-true change. The default equip runs even when
		// value is false, whenever the equipped hat is still 0.
		set {
			if (!HasHat && value) {
				Achievement(Constants.ACHIEVEMENT_NEW_HAT);
			}
			if (equippedHat.Get() == 0) {
				// if you don't have anything equipped, equip red bandanna
				equippedHat.Set((int)Hats.RedBandanna);
			}
			hasHat.Set(value);
		}
	}
	
	/// <summary>
	/// Public property objects with no wrapper, so callers read and write them with Get and Set
	/// directly.
	/// </summary>
	public PersistedBoolProperty hasHat2 = BoolProperty("hasHat2");
	public PersistedBoolProperty hasHat3 = BoolProperty("hasHat3");
	public PersistedBoolProperty hasHat4 = BoolProperty("hasHat4");
	public PersistedIntProperty equippedHat = IntProperty("equippedHat");
	public Hats EquippedHat {
		get { return (Hats)equippedHat.Get(); }
		set { equippedHat.Set((int) value); }
	}

	private PersistedBoolProperty hasBoard = BoolProperty("newBoard");
	public bool HasBoard {
		get { return hasBoard.Get(); }
		// Same pattern as HasHat: the achievement fires on first unlock, and Boards.Current is
		// equipped if nothing is equipped yet.
		set {
			if (!HasBoard && value) {
				Achievement(Constants.ACHIEVEMENT_SURFBOARD);
			}
			if (equippedBoard.Get() == 0) {
				// if you don't have anything equipped, equip current board
				equippedBoard.Set((int)Boards.Current);
			}
			hasBoard.Set(value);
		}
	}
	
	public PersistedBoolProperty hasBoard2 = BoolProperty("hasBoard2");
	public PersistedBoolProperty hasBoard3 = BoolProperty("hasBoard3");
	public PersistedBoolProperty hasBoard4 = BoolProperty("hasBoard4");
	public PersistedIntProperty equippedBoard = IntProperty("equippedBoard");
	public Boards EquippedBoard {
		get { return (Boards)equippedBoard.Get(); }
		set { equippedBoard.Set((int) value); }
	}

	private PersistedBoolProperty knowsTrick = BoolProperty("knowsTrick");
	public bool KnowsTrick {
		get { return knowsTrick.Get(); }
		// Same pattern: Grab is equipped when the equipped trick is still 0.
		set {
			if (!KnowsTrick && value) {
				Achievement(Constants.ACHIEVEMENT_NEW_TRICK);
			}
			if (equippedTrick.Get() == 0) {
				// if you don't have anything equipped, equip grab
				equippedTrick.Set((int)Tricks.Grab);
			}
			knowsTrick.Set(value);
		}
	}
	
	public PersistedIntProperty equippedTrick = IntProperty("equippedTrick");
	public Tricks EquippedTrick {
		get { return (Tricks)equippedTrick.Get(); }
		set { equippedTrick.Set((int) value); }
	}

	private PersistedBoolProperty hasWrench = BoolProperty("hasWrench");
	public bool HasWrench {
		get { return hasWrench.Get(); }
		set {
			// Same pattern: the wrench is equipped when no weapon is equipped yet.
			if (!HasWrench && value) {
				Achievement(Constants.ACHIEVEMENT_GOT_WRENCH);
			}
			if (equippedWeapon.Get() == 0) {
				// if you don't have anything equipped, equip wrench
				equippedWeapon.Set((int)Weapons.Wrench);
			}
			hasWrench.Set(value);
		}
	}

	public PersistedIntProperty equippedWeapon = IntProperty("equippedWeapon");
	public Weapons EquippedWeapon {
		get { return (Weapons)equippedWeapon.Get(); }
		set { equippedWeapon.Set((int) value); }
	}

	private PersistedBoolProperty hasBeatSurfAce = BoolProperty("hasBeatSurfAce");
	public bool HasBeatSurfAce {
		get { return hasBeatSurfAce.Get(); }
		set {
			if (!HasBeatSurfAce && value) {
				Achievement(Constants.ACHIEVEMENT_BEAT_SURF_ACE);
			}
			hasBeatSurfAce.Set(value);
		}
	}
	
	private PersistedIntProperty storyModeWinCount = IntProperty("storyModeWinCount");
	public int StoryModeWinCount {
		get { return storyModeWinCount.Get(); }
		set { storyModeWinCount.Set(value); }
	}
	
	public List<SurferResult> results;

	public bool hasTouchedKey = false;

	private PersistedBoolProperty isBirdSmasher = BoolProperty("isBirdSmasher");
	public bool IsBirdSmasher {
		get { return isBirdSmasher.Get(); }
		set {
			if (!IsBirdSmasher && value) {
				Achievement(Constants.ACHIEVEMENT_BIRD_SMASHER);
			}
			isBirdSmasher.Set(value);
		}
	}

	/// <summary>
	/// These fields are not persisted and return to their initial values whenever a new GameModel
	/// is built.
	/// </summary>
	public bool hasWrenchedSurfAce = false;
	public int bgmIndex = 0;
	public int highestScoreOnStart = 0;
	public int bestTrickOnStart = 0;
	public int consecutiveRPSlosses = 0;
	public int gullsSmashed = 0;


	public DialogSequenceID nextBunkhouseDialog = DialogSequenceID.None;
	public PersistedBoolProperty hasDoneBunkDialog = BoolProperty("hasDoneBunkDialog");
	public PersistedBoolProperty hasDoneTipsDialog = BoolProperty("hasDoneTipsDialog");
	public PersistedBoolProperty hasDoneCoolItDialog = BoolProperty("hasDoneCoolItDialog");
	public PersistedBoolProperty hasDoneTutorial = BoolProperty("hasDoneTutorial");
	public PersistedBoolProperty hasDoneTrickTutorial = BoolProperty("hasDoneTrickTutorial");
	public PersistedBoolProperty hasDoneWrenchTutorial = BoolProperty("hasDoneWrenchTutorial");

	public SurferID recentlyBeatenOpponent = SurferID.None;
	/// <summary>
	/// This is an in-memory mirror of the BeatSurfer_ keys in iCloud storage. It is filled by
	/// LoadSurfersBeaten, so it is only valid after construction.
	/// </summary>
	private List<SurferID> surfersBeaten;
	
	public int NumBeatSurfers
	{
		get { return surfersBeaten.Count; }
	}
	
	public bool HasBeatenSurfer(SurferID surfer)
	{
		return surfersBeaten.Contains(surfer);
	}
	
	/// <summary>
	/// The list check keeps each surfer in the list only once. The iCloud key is written on every
	/// call, for example "BeatSurfer_3" for a surfer whose enum value is 3.
	/// </summary>
	public void BeatSurfer(SurferID surfer)
	{
		if (!surfersBeaten.Contains(surfer))
		{
			surfersBeaten.Add(surfer);
		}

		iCloudKVS.SetBool("BeatSurfer_" + (int)surfer, true);
	}

	/// <summary>
	/// Replaces the list instead of clearing it. It checks every SurferID value, so the list order
	/// follows enum order, not the order surfers were beaten.
	/// </summary>
	public void LoadSurfersBeaten()
	{
		surfersBeaten = new List<SurferID>();
		foreach (SurferID sid in Enum.GetValues(typeof(SurferID)))
		{
			if (iCloudKVS.GetBool("BeatSurfer_" + (int)sid))
			{
				surfersBeaten.Add(sid);
			}
		}
	}

	public void ClearBeatSurferData()
	{
		// Each key is set to false rather than removed. The reload that follows then finds none of
		// them true and leaves the list empty.
		foreach (SurferID sid in Enum.GetValues(typeof(SurferID)))
		{
			iCloudKVS.SetBool("BeatSurfer_" + (int)sid, false);
		}

		LoadSurfersBeaten();
	}

	public void ClearAllData()
	{
		// Every property is reloaded after the wipe so the in-memory values match the emptied
		// store. The surfer list is then rebuilt, and PlayerPrefs.Save writes pending PlayerPrefs
		// changes to disk.
		iCloudKVS.RemoveAll();
		foreach (var persistedProperty in persistedProperties) {
			persistedProperty.Load();
		}
		LoadSurfersBeaten();
		PlayerPrefs.Save();
	}

	public string GetDayStartString()
	{
		// Day is zero-based for display, so Day 0 shows as "Day 1".
		return "Day " + (Day+1);
	}


	public void Leaderboard(string leaderboardID, int score)
	{
		Debug.Log("Leaderboard " + leaderboardID + "  " + score);
		// Nothing is queued while unauthenticated, so a record set at that time is never reported
		// later unless the setter raises it again.
		if (Social.localUser.authenticated) {
			// This maps the game's logical ID to the Game Center ID. A null result means there is
			// no mapping, and the report is skipped.
			string realLeaderboardID = Constants.GetGameCenterID(leaderboardID);
			if (realLeaderboardID == null) {
				Debug.Log("Aborting Leaderboard.");
				return;
			}
			// The report runs asynchronously; its result is only logged.
			Social.ReportScore(score, realLeaderboardID, success => {
				Debug.Log("ReportScore " + leaderboardID + " ID(" + realLeaderboardID + ") " + score + "  success=" + success);
			});
		} else {
			Debug.Log("ReportScore failed. localUser not authenticated.");
		}
	}
	
	public void Achievement(string achievementID)
	{
		Debug.Log("Achievement " + achievementID);
		// The analytics event is logged before the authentication check, so it is recorded even
		// when Game Center reporting is skipped.
		Flurry.LogEvent("Achievement_" + achievementID, false);
		if (Social.localUser.authenticated) {
			string realID = Constants.GetGameCenterID(achievementID);
			if (realID == null) {
				Debug.Log("Aborting Achievement.");
				return;
			}
			// A progress of 100.0 marks the achievement as fully completed.
			Social.ReportProgress(realID, 100.0, success => {
				Debug.Log("Achievement " + achievementID + " ID(" + realID + ")  success=" + success);
			});
		} else {
			Debug.Log("Achievement failed. localUser not authenticated.");
		}
	}

	/// <summary>
	/// Both factories are called from field initializers. Each one registers the new property so
	/// that the constructor and ClearAllData reload it.
	/// </summary>
	public static PersistedBoolProperty BoolProperty(string keyName)
	{
		var boolProperty = new PersistedBoolProperty(keyName);
		persistedProperties.Add(boolProperty);
		return boolProperty;
	}

	public static PersistedIntProperty IntProperty(string keyName)
	{
		var intProperty = new PersistedIntProperty(keyName);
		persistedProperties.Add(intProperty);
		return intProperty;
	}
}
