/// <summary>
/// A value is the item's place in EquipmentController's list; 0 means nothing equipped.
/// </summary>
public enum Hats {
	None,
	BackwardsHat,
	Sombrero,
	TopHat,
	SpaceHelmet,
	RedBandanna = BackwardsHat
}
