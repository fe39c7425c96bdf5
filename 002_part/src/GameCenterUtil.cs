using UnityEngine;

/// <summary>
/// Public calls forward to private native entry points, which have empty bodies and do nothing
/// here, so no board opens and no data is sent.
/// </summary>
public class GameCenterUtil {
	
	private static void GameCenter_OpenLeaderboards() {
	}
	
	private static void GameCenter_OpenAchievements() {
	}
	
	private static void GameCenter_ReportProgress(string achievementID, double progress) {
	}
	
	private static void GameCenter_ReportScore(string leaderboardID, int score) {
	}
	
	private static void GameCenter_BeginSearching(string sessionID) {
	}
	
	private static void GameCenter_EndSearching() {
	}
	
	private static void GameCenter_SendData(string data, bool guaranteeDelivery) {
	}

	/// <summary>
	/// Achievements and progress or score reporting have no public wrapper; only boards, searching
	/// and sending are exposed.
	/// </summary>
	public static void OpenLeaderboards() {
		GameCenter_OpenLeaderboards();	
	}
	
	public static void BeginSearching(string sessionID) {
		GameCenter_BeginSearching(sessionID);
	}
	
	public static void EndSearching() {
		GameCenter_EndSearching();	
	}
	
	public static void SendData(string data, bool guaranteeDelivery) {
		GameCenter_SendData(data, guaranteeDelivery);	
	}
	
}
