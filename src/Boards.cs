/// <summary>
/// Board kinds; Current is an alias with Flame's value.
/// </summary>
public enum Boards {
	Default,
	Flame,
	Arrow,
	Dolphin,
	Rocket,
	Current = Flame
}
