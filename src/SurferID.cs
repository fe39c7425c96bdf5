/// <summary>
/// Saved keys use the numbers, so new ids go at the end.
/// </summary>
public enum SurferID {
	Axle,
	Biff,
	Sergio,
	Slater,
	SurfAce,
	You,
	SharkMan,
	PlayerTwo,
	None
}
