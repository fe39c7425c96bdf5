/*
 * Spawns pooled coins ahead of the player and despawns them once they fall behind. Update
 * subtracts the spawn point's movement from a running budget. When the budget drops below zero it
 * builds one chunk: 30% of the time from a random authored pattern, otherwise along a simulated
 * surf path. Each chunk adds its width plus 700 back to the budget, and its coins share a
 * CoinGroup tally. A coin frenzy pauses chunks and fills the area with grids of coins.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-chunk tally that each coin references; SpawnCoin fills the two totals, and the collected
/// counts are not changed here.
/// </summary>
public class CoinGroup
{
	public int totalCoinCount;
	public int airCoinCount;
	public int coinsCollected;
	public int airCoinsCollected;
	public bool rewardAllCoins;
	public bool rewardAirCoins;
}

public class CoinGenerator : MonoBehaviour
{
	public GameObject smallCoinPrefab;
	public GameObject bigCoinPrefab;

	public CoinPatternCollection patternCollection;

	public Transform spawnTransform;
	public Transform despawnTransform;

	public float spawnAnchorY;

	public SurferController playerSurfer;

	public float wigglePeriod = 0.02f;
	public float wiggleScaler = 3f;

	private Transform playerTransform;

	private float distanceUntilGenerate;

	//since we instantiate the next generated chunk when we're a set unit away, this will happen once per spawn tick instead of once per frame
	private float lastX;

	private int totalChunks;

	private CoinGroup currentCoinGroup;

	[HideInInspector]
	public List<BaseCoin> coinInstances;

	private bool inCoinFrenzy;

	private float coinFrenzyStartX;
	public float coinFrenzySpacing = 50f;

	void Awake()
	{
		coinInstances = new List<BaseCoin>();
	}

	void Start()
	{
		playerTransform = playerSurfer.transform;

		lastX = spawnTransform.position.x;
	}

	void Update()
	{
		DespawnOffscreenCoins();

		if (inCoinFrenzy)
		{
			UpdateCoinFrenzy();
		}

		//calculate distance traveled since last frame
		float diff = lastX - spawnTransform.position.x;

		//set last x pos to current position
		lastX = spawnTransform.position.x;

		//apply distance to running total
		distanceUntilGenerate += diff;

		// Example: a 300-wide pattern adds 1000, so the next chunk comes after about 1000 more
		// units of travel. The group exists only while a chunk is built, so coins spawned
		// elsewhere get a null group.
		if (distanceUntilGenerate < 0f)
		{

			currentCoinGroup = new CoinGroup();

			if (Random.value < 0.3f)
			{
				GenerateNextChunk();
			}
			else
			{
				GenerateProceduralChunk();
			}

			currentCoinGroup = null;
		}
	}

	void GenerateNextChunk()
	{
		currentCoinGroup.rewardAllCoins = true;

		//get random chunk
		CoinPattern pattern = patternCollection.coinPatterns[Random.Range(0, patternCollection.coinPatterns.Count)];

		Vector3 anchorPoint = spawnTransform.position;
		anchorPoint.y = spawnAnchorY;

		foreach (var item in pattern.items)
		{
			Vector3 tmp = anchorPoint + item.position;
			tmp.z = 0f;

			if (item.objectType == PatternObjectType.SmallCoin)
			{
				SpawnCoin(tmp);
			}
			else if (item.objectType == PatternObjectType.LargeCoin)
			{
				SpawnCoin(tmp, true);
			}
		}

		distanceUntilGenerate += pattern.width + 700f;

		totalChunks++;
	}

	void GenerateProceduralChunk()
	{
		currentCoinGroup.rewardAirCoins = true;
		currentCoinGroup.rewardAllCoins = true;

		float gravity = playerSurfer.gravity;
		float fspeed = playerSurfer.surfSpeed;
		float turnSpeed = playerSurfer.turnSpeed * (0.6f - Random.value * 0.4f);

		float angle = 0f;

		bool inAir = false;

		float startX = spawnTransform.position.x;
		float startY = spawnAnchorY + Random.Range(-100f, 100f);

		float curX = startX;
		float curY = startY;
		float track = 0f;

		float dt = 1f/60f;

		float d = 0f;

		float lastTrack = track;

		float xv = 0f;
		float yv = 0f;

		bool spawnNextAir = false;

		float normalSpacing = 0.2f;

		float normalSpacingTwo = 0.1f;
		float airSpacing = 0.1f;

		float maxFlightTime = 1.5f + Random.value + 1.5f;
		float maxFlightAngle = 0.5f + Random.value * 1f;

		// Simulates at 60 steps per second for at most 500 steps. Track is simulated time, and a
		// coin drops whenever more than the current gap has passed since the last one.
		for (int i=0; i<500; i++)
		{
			bool lastFrameInAir = inAir;
			float lastFrameYVel = yv;

			float spacingBlend = Mathf.Min(1f, track / maxFlightTime);
			bool maxFlightReached = track >= maxFlightTime;

			// On the water the gap shrinks from 0.2 to 0.1 s as track nears maxFlightTime, e.g.
			// 0.15 s at track 1.5 with a limit of 3. In the air the gap is 0.1 s.
			float spacingValue = Mathf.Lerp(normalSpacing, normalSpacingTwo, spacingBlend);

			if (inAir)
			{
				spacingValue = airSpacing;
			}
			else if (maxFlightReached)
			{
				spacingValue = normalSpacingTwo;
			}


			if (track - lastTrack > spacingValue)
			{
				SpawnCoin(new Vector3(curX, curY, 0f), spawnNextAir);
				spawnNextAir = false;
				lastTrack = track;
			}


			inAir = curY > playerSurfer.wave.waveBreakY;

			if (maxFlightReached && !inAir)
			{
				angle = maxFlightAngle;
			}
			// MoveTowardsAngle works in degrees; the heading turns at most turnSpeed*dt per step
			// toward angle.
			d = Mathf.MoveTowardsAngle(d * Mathf.Rad2Deg, angle * Mathf.Rad2Deg, turnSpeed * dt * Mathf.Rad2Deg) * Mathf.Deg2Rad;

			if (!inAir)
			{
				xv = Mathf.Cos(d) * fspeed;
				yv = Mathf.Sin(d) * fspeed;
			}
			else
			{
				yv = yv + gravity * dt;

				angle = Mathf.Atan2(yv, xv);
				// Vertical speed turning from positive to zero or below marks the top of the jump,
				// so the next coin dropped is a big one.
				if (lastFrameYVel > 0f && yv <= 0f)
				{
					spawnNextAir = true;
				}
			}

			if (lastFrameInAir && !inAir) //we just landed, so end the chunk
			{
				break;
			}

			track += dt;
			curX = curX + xv * dt;
			curY = curY + yv * dt;
		}

		distanceUntilGenerate += curX - startX + 700f;
	}

	/// <summary>
	/// Spawns from the TrashMan pool and registers the coin for despawning; a coin at or above the
	/// wave's break height counts as an air coin in its group.
	/// </summary>
	public BaseCoin SpawnCoin(Vector3 position, bool isBig = false)
	{

		GameObject prefab = null;

		if (isBig)
		{
			prefab = bigCoinPrefab;
		}
		else
		{
			prefab = smallCoinPrefab;
		}

		if (prefab != null)
		{
			GameObject coinInstance = TrashMan.spawn(prefab, position, Quaternion.identity);

			BaseCoin coin = coinInstance.GetComponent<BaseCoin>();
			if (coin != null)
			{
				coin.position = position;

				coin.isAirCoin = position.y >= playerSurfer.wave.waveBreakY;

				coinInstances.Add(coin);

				coin.group = currentCoinGroup;
				if (currentCoinGroup != null)
				{
					currentCoinGroup.totalCoinCount++;
					if (coin.isAirCoin)
					{
						currentCoinGroup.airCoinCount++;
					}
				}
			}

			return coin;
		}

		return null;
	}

	/// <summary>
	/// Clears magnet and alpha state before returning the object to the pool, so a reused coin
	/// starts fresh.
	/// </summary>
	public void DespawnCoin(BaseCoin coin)
	{
		coin.inMagnet = false;
		coin.sprite.Alpha = 1f;

		TrashMan.despawn(coin.gameObject);
		coinInstances.Remove(coin);
	}

	void DespawnOffscreenCoins()
	{
		float minX = despawnTransform.position.x;

		for (int i=0; i<coinInstances.Count; i++)
		{
			BaseCoin coin = coinInstances[i];

			if (coin.position.x < minX)
			{
				DespawnCoin(coin);

				// Removal shifts the next coin into index i, so that index is checked again.
				i--;
			}
		}

	}

	public void DespawnAllCoins()
	{
		while (coinInstances.Count > 0)
		{
			DespawnCoin(coinInstances[0]);
		}
	}

	public void BeginCoinFrenzy()
	{
		DespawnAllCoins();

		inCoinFrenzy = true;

		distanceUntilGenerate = 90000f;//bigger than the optimal frenzy window

		coinFrenzyStartX = despawnTransform.position.x;
	}

	public void UpdateCoinFrenzy()
	{
		float distance = (spawnTransform.position.x - coinFrenzyStartX);
		// Fills whole columns up to the spawn point and carries the remainder. With spacing 50 and
		// distance 130, columns go at start and start+50, and start moves by 100.
		int numCoinColumns = Mathf.FloorToInt( distance / (coinFrenzySpacing));

		Vector3 curPos;
		curPos = new Vector3();

		for (int i=0; i<numCoinColumns; i++)
		{
			curPos.x = coinFrenzyStartX + i * coinFrenzySpacing;
			for (int j=0; j<20; j++)
			{
				// Twenty coins per column, from 30 above the wave bottom upward.
				curPos.y = playerSurfer.wave.waveBottomY + 30f + j * coinFrenzySpacing;
				SpawnCoin(curPos);
			}
		}

		coinFrenzyStartX += numCoinColumns * coinFrenzySpacing;
	}

	public void EndCoinFrenzy()
	{
		DespawnAllCoins();

		inCoinFrenzy = false;

		// Small budget, so normal chunks resume after 100 units of travel.
		distanceUntilGenerate = 100f;
	}
}
