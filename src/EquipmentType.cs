/// <summary>
/// The four slots an item can fill.
/// </summary>
public enum EquipmentType {
	Hat,
	Board,
	Weapon,
	Trick
}
