/// <summary>
/// Object kinds a coin pattern places.
/// </summary>
public enum PatternObjectType {
	SmallCoin,
	LargeCoin
}
