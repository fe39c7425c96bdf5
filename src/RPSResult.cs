/// <summary>
/// Outcome of a round from the player's side.
/// </summary>
public enum RPSResult {
	PlayerWin,
	PlayerLose,
	Tie
}
