using UnityEngine;

/// <summary>
/// Public calls forward to private native entry points: opening the boards prints the ones the
/// social platform keeps, and searching and sending go through the device's nearby-peer sessions
/// under this device's name. Peers found this way are reported to the MultiPeerConnectivityHelper
/// object only, so with no MultiPeerConnectivity running they are not heard of.
/// </summary>
public class GameCenterUtil {
	
	private static void GameCenter_OpenLeaderboards() {
		Social.ShowLeaderboardUI();
	}
	
	// Achievements, progress and scores: nothing public calls these three, so they stay empty and
	// report nothing.
	private static void GameCenter_OpenAchievements() {
	}
	
	private static void GameCenter_ReportProgress(string achievementID, double progress) {
	}
	
	private static void GameCenter_ReportScore(string leaderboardID, int score) {
	}
	
	private static void GameCenter_BeginSearching(string sessionID) {
		NearbySessions.BeginSearching(sessionID, SystemInfo.deviceName);
	}
	
	private static void GameCenter_EndSearching() {
		NearbySessions.EndSearching();
	}
	
	private static void GameCenter_SendData(string data, bool guaranteeDelivery) {
		NearbySessions.SendData(data, guaranteeDelivery);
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
