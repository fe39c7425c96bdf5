/*
 * Holds a coin's sprite, point value and per-coin state: position, air flag, group and magnet.
 */
using UnityEngine;

public class BaseCoin : MonoBehaviour {
	
	public tk2dSprite sprite;
	public int value = 100;
	
	[HideInInspector]
	public Vector3 position;
	[HideInInspector]
	public bool isAirCoin;
	[HideInInspector]
	public CoinGroup group;
	[HideInInspector]
	public bool inMagnet;
}
