/// <summary>
/// Lists the game modes; None is first, so it is the default value.
/// </summary>
public enum SurfMode {
	None,
	Story,
	Head2Head,
	Practice,
	SunsetRace
}
