/*
 * Coin layout asset: typed items at offsets from the spawn point, and a spacing width.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CoinPattern : ScriptableObject
{
	public List<Item> items;

	public float width;

	public float minX;
	public float maxX;

	[Serializable]
	public class Item
	{
		public PatternObjectType objectType;
		public Vector3 position;
	}
}
