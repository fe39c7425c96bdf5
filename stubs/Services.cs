// Stand-ins for outside services that are not rebuilt: Flurry (analytics: each event is printed with
// the parameters added since the last one), Advertising (shows no ad and never blocks input) and the
// Play Games client types that PlayGamesClientFactory hands out (signs nobody in).
using System;
using System.Collections.Generic;

public static class Flurry
{
	static List<string> parameters = new List<string>();

	public static void AddParameter(string key, object value) { parameters.Add(key + "=" + value); }

	public static void LogEvent(string eventName, bool timed = false) { Print("event " + eventName + (timed ? " (timed)" : "")); }

	public static void EndTimedEvent(string eventName) { Print("end " + eventName); }

	static void Print(string what)
	{
		Console.WriteLine("Flurry " + what + (parameters.Count > 0 ? " {" + string.Join(", ", parameters) + "}" : ""));
		parameters.Clear();
	}
}

public static class Advertising
{
	public static void SurfResultsEnter() { }

	public static bool AllowInput() { return true; }

	public static void SurfResultsExit(Action onDone) { onDone(); }
}

namespace GooglePlayGames.BasicApi
{
	public interface IPlayGamesClient { }

	public class DummyClient : IPlayGamesClient { }
}
