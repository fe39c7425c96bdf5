/// <summary>
/// A hand that can be thrown; None is the zero default.
/// </summary>
public enum RPSThrow {
	None,
	Rock,
	Paper,
	Scissors
}
