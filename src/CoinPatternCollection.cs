/*
 * Asset holding the patterns the coin generator picks from at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinPatternCollection : ScriptableObject
{
	public List<CoinPattern> coinPatterns;
}
