/// <summary>
/// Grab shares Superbro's value of 1, so the two names compare equal.
/// </summary>
public enum Tricks {
	None,
	Superbro,
	Grab = Superbro
}
