/*
 * Holds the shared string keys the game passes around: scene names, background names, leaderboard
 * and achievement ids, and item icon names, plus a bird count and two text gradient colors.
 * GetGameCenterID turns a leaderboard or achievement key into its platform id string through a
 * private map. It logs a warning and returns null for any key that has no entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Constants  {
	//Scenes
	public static string TITLE_SCENE = "Title";
	public static string STORY_SCENE = "Game";
	public static string HEAD2HEAD_SCENE = "HeadToHead";
	public static string PRACTICE_SCENE = "Practice";
	public static string SUNSET_RACE_SCENE = "SunsetRace";
	public static string RESULTS_SCENE = "SurfResults";
	public static string BUNKHOUSE_SCENE = "BunkHouse";
	public static string GAMEOVER_SCENE = "GameOver";
	
	public static string MULTIPLAYER_LOBBY_SCENE = "MultiplayerLobby";

  public static string CAMP_BACKGROUND = "camp";
  public static string HOUSE_BACKGROUND = "night";
  public static string PODIUM_BACKGROUND = "beach";
  
  //Leaderboards
  public static string HIGHSCORE_LEADERBOARD = "highestScore";
  public static string BESTTRICK_LEADERBOARD = "bestTrick";
  public static string SUNSET_TIME_LEADERBOARD = "bestSunsetTime";

  // ACHIEVEMENTS
  public static string ACHIEVEMENT_NEW_HAT              = "sweetNewHat";
  public static string ACHIEVEMENT_SURFBOARD            = "newSurfboard";
  public static string ACHIEVEMENT_NEW_TRICK            = "learnedNewTrick";
  public static string ACHIEVEMENT_GOT_WRENCH           = "gotWrench";
  public static string ACHIEVEMENT_BEAT_SURF_ACE        = "beatSurfAce";
  public static string ACHIEVEMENT_BIRD_SMASHER         = "birdSmasher";
  
  /// <summary>
  /// The map is built from the values these public fields hold when the class initializes.
  /// Assigning a new value to one of those static fields later leaves the old key in the map.
  /// </summary>
  private static Dictionary<string, string> ANDROID_ID_MAP = new Dictionary<string, string>() {
      // Achievements
      { ACHIEVEMENT_NEW_HAT,        "ACHIEVEMENT_ID_NEW_HAT" },
      { ACHIEVEMENT_SURFBOARD,      "ACHIEVEMENT_ID_SURFBOARD" },
      { ACHIEVEMENT_NEW_TRICK,      "ACHIEVEMENT_ID_NEW_TRICK" },
      { ACHIEVEMENT_GOT_WRENCH,     "ACHIEVEMENT_ID_GOT_WRENCH" },
      { ACHIEVEMENT_BEAT_SURF_ACE,  "ACHIEVEMENT_ID_BEAT_SURF_ACE" },
      { ACHIEVEMENT_BIRD_SMASHER,   "ACHIEVEMENT_ID_BIRD_SMASHER" },

      // Leaderboards
      { HIGHSCORE_LEADERBOARD,      "LEADERBOARD_ID_HIGHSCORE" },
      { BESTTRICK_LEADERBOARD,      "LEADERBOARD_ID_BESTTRICK" },
      { SUNSET_TIME_LEADERBOARD,    "LEADERBOARD_ID_SUNSET_TIME" }
  };

  public static int BIRD_SMASHER_COUNT = 8;
	
	/// <summary>
	/// The top and bottom colors of a text gradient, with RGB components in the 0..1 range.
	/// </summary>
	public static Color TEXTGRADIENT_TOP = new Color(1.0f, 0.92156863f, 0.3529412f);
	public static Color TEXTGRADIENT_BOTTOM = new Color(1.0f, 0.76862746f, 0.1254902f);
	
	
	public static string MUSIC_DUDE_URL = "https://music.example/artist";
  
  //Item icon names
  public static string ITEM_WRENCH_ICON = "wrench";
  public static string ITEM_HAT_ICON = "hatShades";
  public static string ITEM_TRICK_ICON = "superman";
  public static string ITEM_BOARD_ICON = "board";
  public static string ITEM_BED_ICON = "bed";
  
  // -------------------------------------------------------------
  public static string GetGameCenterID(string achievementID) {
    // Checking with ContainsKey before using the indexer avoids a KeyNotFoundException for
    // unmapped ids. A null id still throws ArgumentNullException from ContainsKey.
    if (ANDROID_ID_MAP.ContainsKey(achievementID)) {
      return ANDROID_ID_MAP[achievementID];
    }
    
    Debug.LogWarning("Android GameCenter ID not set! " + achievementID);
    return null;
  }
}
