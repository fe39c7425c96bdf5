using System;
using UnityEngine;

/// <summary>
/// Collects the coins that the player's surfer reaches, pulling in and fading those near it, and
/// rewards a chunk whose coins, or air coins, were all taken.
/// </summary>
public class CoinPickup : MonoBehaviour {
	
	public event Action<BaseCoin> OnCoinPickup;
	
	public CoinGenerator coinGenerator;
	public SurferController surfer;
	
	public float pickupRadius = 30f;
	public float magnetRadius = 90f;
	public float magnetPull = 10f;
	public int groupReward = 500;
	
	void Update () {
		if (!surfer.onBoard) {
			return;
		}
		
		Vector3 surferPos = surfer.transform.position;
		
		// Collecting removes the coin from the list, so the list is walked from the end.
		for (int i = coinGenerator.coinInstances.Count - 1; i >= 0; i--) {
			BaseCoin coin = coinGenerator.coinInstances[i];
			float dist2 = Vector3.SqrMagnitude(coin.position - surferPos);
			
			if (dist2 < pickupRadius * pickupRadius) {
				Collect(coin);
				continue;
			}
			
			if (dist2 < magnetRadius * magnetRadius) {
				coin.inMagnet = true;
			}
			
			if (coin.inMagnet) {
				coin.position += (surferPos - coin.position) * Mathf.Min(1f, magnetPull * Time.deltaTime);
				coin.transform.position = coin.position;
				coin.sprite.Alpha = Mathf.Clamp01(Mathf.Sqrt(dist2) / magnetRadius);
			}
		}
	}
	
	void Collect (BaseCoin coin) {
		CoinGroup group = coin.group;
		if (group != null) {
			group.coinsCollected++;
			if (coin.isAirCoin) {
				group.airCoinsCollected++;
				if (group.rewardAirCoins && group.airCoinsCollected == group.airCoinCount) {
					Reward("ALL AIR COINS!");
				}
			}
			if (group.rewardAllCoins && group.coinsCollected == group.totalCoinCount) {
				Reward("ALL COINS!");
			}
		}
		
		if (OnCoinPickup != null) {
			OnCoinPickup(coin);
		}
		
		coinGenerator.DespawnCoin(coin);
	}
	
	void Reward (string message) {
		surfer.totalTrickPoints += groupReward;
		surfer.ShowBonusText(message + " +" + groupReward, surfer.transform.position, Color.green);
	}
}
