/*
 * Runs the sunset race. A time value starts at maxValue, drains while the player is on the board
 * and is topped back up by coin pickups. Its depleted fraction drives the sky, the sun meter and a
 * "TIME UP!" bail when it reaches zero. Reaching enough trick points starts a timed coin frenzy,
 * after which the trick threshold grows and the trick points reset.
 */
using UnityEngine;

public class SunsetRaceController : MonoBehaviour {

  public float realtimeAtStart;
  
  public float maxValue = 2000;
  
  public float decayPerSecond = 50;
  
  public float currentValue;

  public float coinValueMultiplier = 1f;
  
  public SurfGameController surfGameController;
  public CoinGenerator coinGenerator;
  public PlayerSurfer playerSurfer;
  public CoinPickup coinPickup;
  
  public DayNightController dayNightController;
  
  public SunMeter sunMeter;
  
  public TrickMeter trickMeter;
  
  public tk2dTextMesh timeField;
  
  [HideInInspector]
  public bool isCoinFrenzy = false;
  public float nextTrickReward = 10000;
  public float nextTrickMultiplier = 2f;
  [HideInInspector]
  public float frenzyCountdown = 3f;
  public float frenzyLength = 8f;

  int lastTotalSeconds;

  public int TotalSeconds { get { return lastTotalSeconds; } }
  
  void Start() {
    coinPickup.OnCoinPickup += OnCoinPickup;
    
    currentValue = maxValue;
    realtimeAtStart = Time.time;
  }
  
  void Update() {
    if (playerSurfer.surfer.onBoard)
      currentValue -= decayPerSecond * Time.deltaTime;
    currentValue = Mathf.Max(currentValue, 0f);

    // This is the fraction of time used up. For example, 1500 of 2000 left gives 0.25.
    float cycleValue = 1.0f - (currentValue / maxValue);
    
    // The sky moves toward the target by at most 0.1 per second, so it lags behind coin refills,
    // while the sun meter gets the value directly.
    dayNightController.cycleValue = Mathf.MoveTowards(dayNightController.cycleValue, cycleValue, Time.deltaTime * 0.1f);
    
    sunMeter.SunValue = cycleValue;

    if (currentValue <= 0f) {
        playerSurfer.surfer.bailMessage = "TIME UP!";
        playerSurfer.surfer.Bail();
    }

    // update seconds timer
    if (playerSurfer.surfer.onBoard) {
        int s = Mathf.FloorToInt(Time.time - realtimeAtStart);
        // While s is 0 the text is rewritten every frame, so it shows 0 from the start; after that
        // it changes only once per second.
        if ((s != lastTotalSeconds) || s == 0) {
            lastTotalSeconds = s;
            timeField.text = TimeUtil.FormatSeconds(TotalSeconds);
        }
    }
            
    
    bool last = isCoinFrenzy;
    // This is recomputed every frame, and the last value is compared with it to catch the first
    // frame over the threshold, which starts the frenzy only once.
    isCoinFrenzy = playerSurfer.surfer.totalTrickPoints > nextTrickReward;
    if (isCoinFrenzy) {
      if (!last)
        BeginCoinFrenzy();
      
      frenzyCountdown -= Time.deltaTime;
      if (frenzyCountdown <= 0f)
        EndCoinFrenzy();
    }
  }
  
  void BeginCoinFrenzy()
  {
    coinGenerator.BeginCoinFrenzy();
    frenzyCountdown = frenzyLength;
  }
  
  void EndCoinFrenzy()
  {
    coinGenerator.EndCoinFrenzy();
    isCoinFrenzy = false;
    // With the defaults, the threshold goes 10000, then 20000, then 40000. Trick points restart
    // from zero, so each frenzy needs a fresh run of tricks.
    nextTrickReward = nextTrickReward * nextTrickMultiplier;
    playerSurfer.surfer.totalTrickPoints = 0;
  }

  void OnCoinPickup(BaseCoin coin)
  {
    currentValue += coin.value * coinValueMultiplier;
    // Pickups can refill the timer but never above maxValue.
    currentValue = Mathf.Min(maxValue, currentValue);
  }
}
