/// <summary>
/// Lists the weapon kinds; None is 0, which is the default value.
/// </summary>
public enum Weapons {
	None,
	Wrench,
	Weap3,
	Weap4,
	Weap5
}
