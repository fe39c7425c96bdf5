/*
 * Runs one surfer in a Unity scene: each unpaused frame, Update scores a held trick grab, picks
 * sprite frames from the heading, moves the surfer, places wake sprites, polls the wrench key and
 * checks bail rules, then stores this frame's angle, air state and x for the next frame. On the
 * water the surfer travels along angle at surfSpeed; rising above wave.waveBreakY launches a
 * flight driven by launchVector and gravity, and dropping back below it ends the flight and grades
 * the landing. Points earned in flight collect in currentTrickPoints and are multiplied into
 * totalTrickPoints on a clean landing, with trickController mirrored whenever it is set. The
 * shared gameController.surfers list feeds collisions, wrench targets and nearby-surfer chat, and
 * static chat fields throttle speech across every surfer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Implements IWrenchTarget, so any other surfer's GetWrenchTarget can find, push and damage this
/// one through Radius, WorldPos, ReceiveWrenchForce and GetWrenched.
/// </summary>
public class SurferController : MonoBehaviour, IWrenchTarget {
	
	/// <summary>
	/// Cleared only by Bail in this class, and it gates speed changes, wake placement, collisions,
	/// landing scoring and whether this surfer can be wrenched.
	/// </summary>
	[HideInInspector]
	public bool onBoard = true;
	
	public tk2dSprite sprite;
	public tk2dSpriteAnimator spriteAnimator;
	public tk2dSpriteAnimator boardSpriteAnimator;
	public tk2dSpriteAnimator underBoardSpriteAnimator;
	public WaveController wave;
	public SurfGameController gameController;
	
	public bool canChat = true;
	
	public SurfAnimSettings animSettings;
	
	/// <summary>
	/// Collision tests compare the squared distance with the sum of both squared radii, not the
	/// square of their sum.
	/// </summary>
	public float radius;
	
	/// <summary>
	/// Extra velocity from bumps and wrench hits while on the water, added to position and damped
	/// by 10% in every CheckSurferCollisions call.
	/// </summary>
	public Vector3 collisionVector;
	public SurferID surferID;
	
	public string surferName {
		get {
			return surferID.GetSurferName();
		}
	}
	
	[SerializeField]
	public float surfSpeedTurnMultiplier;
	[SerializeField]
	public float turnSpeed = 10.0f;
	[SerializeField]
	public float turnSpeedInAir = 14.0f;
	
	public float speedTurnBoostMin = 500;
	public float speedTurnBoostMax = 1000;
	public float turnSpeedGroundBoost = 1.0f;

	public TrickUIController trickController;
	
	[SerializeField]
	private float _angle;
	public float angle {
		get {
			return _angle;
		}
		set {
			_angle = value;
		}
	}
	
	/// <summary>
	/// With the default values, an airborne surfer at surfSpeed 525 gets factor (525-50)/(1000-50)
	/// = 0.5 and turns at 14 + 0.5*2 = 15. On the water only the player gets a boost: at 750,
	/// (750-500)/500 = 0.5 gives 10 + 1*0.5 = 10.5.
	/// </summary>
	public float TurnSpeed {
		get {
			if (inAir) {
				float airSpeedFactor = Mathf.Max(0, Mathf.Min(1, (surfSpeed - initialSurfSpeed) / (topSurfSpeed - initialSurfSpeed)));
				return turnSpeedInAir + airSpeedFactor * airTurnSurfSpeedBoost;
			}
			
			float groundBoostFactor = Mathf.Clamp01((surfSpeed - speedTurnBoostMin) / (speedTurnBoostMax - speedTurnBoostMin));
			if (!isPlayer) {
				groundBoostFactor = 0;
			}
			return turnSpeed + turnSpeedGroundBoost * groundBoostFactor;
		}
	}
	
	[SerializeField]
	public float initialSurfSpeed = 50;
	[SerializeField]
	public float minimumSurfSpeed = 300;
	[SerializeField]
	public float minimumSurfSpeedCatchupMultiplier = 1.05f;
	[SerializeField]
	public float topSurfSpeed = 1000;
	
	/// <summary>
	/// Units per second along angle while on the water. Bail overwrites it with a sample taken from
	/// the last frame's x movement.
	/// </summary>
	public float surfSpeed;
	[SerializeField]
	public float gravity = 10.0f;
	[SerializeField]
	public float landingSpeedMultiplier = 0.9f;
	[SerializeField]
	public float landingSpeedMultiplierPerfect = 1.02f;
	[SerializeField]
	public float landingSpeedMultiplierSketchy = 0.7f;
	
	/// <summary>
	/// Each frame on board, the up, down and backward parts of the heading add to surfSpeed scaled
	/// by TimeUtil.TimeScaler, and the constant multiplier is applied through
	/// TimeUtil.ScaleMultiplier.
	/// </summary>
	[SerializeField]
	public float surfDownSpeedMultiplier = 1.0f;
	[SerializeField]
	public float surfUpSpeedMultiplier = 1.0f;
	[SerializeField]
	public float surfBackwardsSpeedMultiplier = 0.9f;
	[SerializeField]
	public float surfSpeedConstantMultiplier = 1.0f;
	[SerializeField]
	public float airTurnSurfSpeedBoost = 2.0f;
	
	
	/// <summary>
	/// The wrench probe is a circle of wrenchRadius centred wrenchDist ahead along angle;
	/// wrenchDamage is subtracted from the target's health.
	/// </summary>
	public float wrenchDist = 20f;
	public float wrenchRadius = 30f;
	public float wrenchDamage = 10f;
	
	public int place;
	[HideInInspector]
	public bool inAir;
	[HideInInspector]
	public bool lastInAir;
	[HideInInspector]
	public Vector3 launchVector;
	/// <summary>
	/// Takeoff x, used for the crazy distance bonus.
	/// </summary>
	[HideInInspector]
	public float launchX;
	/// <summary>
	/// Moved to the current angle after each full spin, so each turn in HandleRotationScore is
	/// counted from there.
	/// </summary>
	[HideInInspector]
	public float launchStartAngle;
	/// <summary>
	/// Sum of the per-frame absolute angle change during a flight, reset at launch.
	/// </summary>
	[HideInInspector]
	public float airtimeAbsAngleDelta;
	[HideInInspector]
	public int threeSixtiesSinceLaunch;
	[HideInInspector]
	public float lastAngle;
	/// <summary>
	/// Points for the current jump. Landing multiplies and banks them, while a bail leaves them
	/// unbanked until StartJump resets them.
	/// </summary>
	[HideInInspector]
	public float currentTrickPoints;
	[HideInInspector]
	public float lastX;
	public int totalTrickPoints;
	public int highestTrickPoints;
	
	public bool hadCrazyAirtime;
	public bool hadCrazyDistance;
	
	[SerializeField]
	public int baseJumpScore = 50;
	
	/// <summary>
	/// Compared with a dot product of unit vectors, so only values from -1 to 1 matter. They are
	/// checked as perfect, good, then sketchy, so each band expects a lower value than the one
	/// before.
	/// </summary>
	[SerializeField]
	private float perfectLandingThreshold;
	[SerializeField]
	private float goodLandingThreshold;
	[SerializeField]
	private float sketchyLandingThreshold;
	
	public float health = 50;
	
	/// <summary>
	/// Raised at most once per surfer, since Bail returns early once onBoard is false.
	/// </summary>
	public event Action OnBail;
	
	private float lastCollisionTime;
	
	public bool isPlayer;
	public bool isSurfAce;
	
	/// <summary>
	/// When false, frames are still computed but not pushed to the animators.
	/// </summary>
	public bool isAnimating = true;
	
	/// <summary>
	/// Advanced by customFramerate on each UpdateAnimation call rather than by elapsed time.
	/// </summary>
	public float customFrame;
	private int customFrameEnd;
	private float customFramerate = 0.1f;
	public bool customAnim;
	/// <summary>
	/// Invoked on every frame that passes customFrameEnd until a handler removes itself, as
	/// HidePlayer does.
	/// </summary>
	private Action onDoneCustomAnim;
	
	public bool canCollide = true;
	
	private GameModel gameModel;
	
	/* Wrench */
	private bool isWrenching;
	/// <summary>
	/// Holds the Time.time of the last swing; it is compared with both wrenchCooldown and
	/// wrenchAnimReset.
	/// </summary>
	private float timeSinceWrench;
	public float wrenchCooldown = 0.5f;
	public float wrenchAnimReset = 0.1f;
	
	public bool hasWrench;
	public bool knowsTrick;
	
	// testing
	public bool testEquipment;
	public Weapons testWeapon;
	public Tricks testTrick;
	public Hats testHat;
	public Boards testBoard;
	
	public GameObject sprayOne;
	private tk2dSpriteAnimator sprayOneAnim;
	public GameObject sprayTwo;
	private tk2dSpriteAnimator sprayTwoAnim;
	
	/******************
	 * TRICK STUFF *
	*******************/
	
	private int currentWake = 0;
	
	private float trickDownTime;
	private bool trickHeldDown;
	
	public float trickGrabPoints;
	/// <summary>
	/// Points per second added to trickGrabPoints while a grab is held past minTrickHoldTime.
	/// </summary>
	public float pointsAccum;
	
	private int backsideThreeSixtiesSinceLaunch;
	
	private int lastRotationIndex;
	
	/// <summary>
	/// Final landing factor. Non-player surfers gain one per story mode win in Start.
	/// </summary>
	public float trickMultiplier = 1;
	
	/// <summary>
	/// Launch angle rounded down to a quarter turn in StartJump.
	/// </summary>
	private float rotationStartAngle;
	private bool didOneEighty;
	private int totalSpins; // total 360, 720 etc in single trick
	
	[SerializeField]
	private ChatBubble chatBubble;

	public tk2dCamera camera2D;
	
	/// <summary>
	/// Word pools that are picked at random into bonus text labels.
	/// </summary>
	private static string[] awesomeWords = new string[] {
		"RAD",
		"SICK",
		"MONDO",
		"PRIMO",
		"CRAZY",
		"AWESOME",
		"TUBULAR",
		"GNARLY",
		"KILLER",
	};
	
	private static string[] awesomeBigWords = new string[] {
		"MAJOR",
		"HUGE",
		"SICK",
		"CRAZY",
		"GNARLY",
	};
	
	private static string[] broNameWords = new string[] {
		"BRO",
		"DUDE",
	};
	
	/// <summary>
	/// Static, so the six second chat gap holds across all surfers, not per surfer.
	/// </summary>
	private static float lastChatTime = 0;
	
	/// <summary>
	/// Also static: the same line is never said twice in a row by any surfer.
	/// </summary>
	private static string lastChatMessage = null;
	/// <summary>
	/// Null entries make a pick silent: 12 of 14 picks here produce speech.
	/// </summary>
	private static string[] collisionChats = new string[]{
		"Not cool bro",
		"Not cool dude",
		"Not cool man",
		"you scuffed my board, duude",
		"stay back, lame-wad",
		"you're cramping my style",
		"watch it, nerd",
		"bogus",
		"Eat it, dweeb",
		"step off my grill, dog",
		"that's rough stuff",
		"^#%$@",
		null,
		null
	};
	
	/// <summary>
	/// Nine of 13 picks speak, and the repeated line is twice as likely as the others.
	/// </summary>
	private static string[] sawTrickChat = new string[] {
		"cool story bro",
		"your mom lands better tricks",
		"your mom lands better tricks",
		"is that all you got?",
		"i've seen better",
		"bogus trick, dude",
		"sick trick dude",
		"gnarly",
		"tubular",
		null,
		null,
		null,
		null
	};
	
	/// <summary>
	/// Seven of 12 picks speak.
	/// </summary>
	private static string[] landedTrickChat = new string[] {
		"Cowabunga!",
		"Banzai!",
		"I'm locked in!",
		"Nailed it!",
		"That's how it's done",
		"wooooooo",
		"surf's up",
		null,
		null,
		null,
		null,
		null
	};
	
	private static string[] bailChat = new string[] {
		"nice one",
		"drilled!",
		"sick bail dude",
		"bail out!",
		"duuude",
		"eat it!"
	};
	
	private static string[] hurtChat = new string[] {
		"ouch, bro!",
		"stop smashin me dude",
		"&^&@#",
		"not cool dude",
		"is that a wrench??",
	};
	
	private int numBonusTextSinceReset;
	
	public bool isPlayerTwo;
	/// <summary>
	/// The next shifted bonus text is placed relative to this one.
	/// </summary>
	public BonusText lastBonusText;
	
	[HideInInspector]
	public string bailMessage;
	
	/// <summary>
	/// Fetches the model before Start runs; Start fetches it again.
	/// </summary>
	private void Awake () {
		gameModel = GameModel.GetInstance();
	}
	
	// Use this for initialization
	void Start () {
		gameModel = GameModel.GetInstance();
		// Registers in the shared surfers list that collisions, wrench targeting and chat iterate.
		gameController.AddSurfer(this);
		
		surfSpeed = initialSurfSpeed;
		
		// Play then Pause loads the clip without letting it advance; UpdateAnimation then chooses
		// frames itself with SetFrame.
		spriteAnimator.Play();
		spriteAnimator.Pause();
		boardSpriteAnimator.Play();
		boardSpriteAnimator.Pause();
		
		lastAngle = angle;
		lastInAir = false;
		
		// The player takes stats from equipped gear. Other surfers instead get a random 100 to 199
		// head start in points and a little extra speed.
		if (isPlayer) {
			SurfGear.ApplyBoardProps(this, gameModel.EquippedBoard);
			SurfGear.ApplyHatProps(this, gameModel.EquippedHat);
			SurfGear.ApplyTrickProps(this, gameModel.EquippedTrick);
			SurfGear.ApplyWeaponProps(this, gameModel.EquippedWeapon);
		}
		else {
			totalTrickPoints += UnityEngine.Random.Range(100, 200);
			initialSurfSpeed += UnityEngine.Random.Range(0, 20);
			surfSpeed = initialSurfSpeed;
			
			// With 2 wins, trickMultiplier rises by 2, and a 150-point start becomes ceil(150 * 2)
			// = 300.
			if (gameModel.StoryModeWinCount > 0) {
				trickMultiplier += gameModel.StoryModeWinCount;
				totalTrickPoints = Mathf.CeilToInt(totalTrickPoints * (1 + gameModel.StoryModeWinCount * 0.5f));
			}
		}
		
		// A factor just above 1, applied every on-board frame, so speed creeps up in this mode.
		if (gameModel.gameplayMode == SurfMode.SunsetRace) {
			surfSpeedConstantMultiplier = 1.0001f;
		}
		
		// A fixed pool of numWakes wake sprites, reused in turn by UpdateWake. Random start frames
		// keep them out of step with each other.
		for (int i = 0; i < animSettings.numWakes; i++) {
			var wakefx = Instantiate(animSettings.wavePrefab, Vector3.one, Quaternion.identity) as GameObject;
			var wakeSprite = wakefx.GetComponentInChildren<tk2dSprite>();
			wakeList.Add(wakeSprite);
			wakeObjList.Add(wakefx);
			var wakeSpriteAnimator = wakeSprite.GetComponent<tk2dSpriteAnimator>();
			wakeSpriteAnimator.SetFrame(UnityEngine.Random.Range(0, wakeSpriteAnimator.DefaultClip.frames.Length));
		}
		
		// Both spray objects are made once and reused; their sprite child stays hidden until
		// MakeSpray.
		sprayOne = MakeSprayObj();
		sprayOneAnim = sprayOne.GetComponentInChildren<tk2dSprite>().GetComponent<tk2dSpriteAnimator>();
		sprayOne.GetComponentInChildren<tk2dSprite>().gameObject.SetActive(false);
		
		sprayTwo = MakeSprayObj();
		sprayTwoAnim = sprayTwo.GetComponentInChildren<tk2dSprite>().GetComponent<tk2dSpriteAnimator>();
		sprayTwo.GetComponentInChildren<tk2dSprite>().gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the spray sprite once its clip ends, so it shows only after a launch or landing.
	/// </summary>
	void OnSprayDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		animator.gameObject.SetActive(false);
	}
	
	GameObject MakeSprayObj() {
		return Instantiate(animSettings.sprayPrefab, Vector3.one, Quaternion.identity) as GameObject;
	}
	
	/// <summary>
	/// Two sprays are placed 20 degrees either side of the heading minus 90: at angle 0 they are
	/// rotated to -70 and -110 degrees. Launch passes angle and landing passes -angle.
	/// </summary>
	void MakeSpray(float angle) {
		
		sprayOne.transform.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg - 70, Vector3.forward);
		sprayOne.transform.position = transform.position;
		sprayOneAnim.gameObject.SetActive(true);
		sprayOneAnim.PlayFrom(0);
		sprayOneAnim.AnimationCompleted = OnSprayDone;
		
		sprayTwo.transform.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg - 110, Vector3.forward);
		sprayTwo.transform.position = transform.position;
		sprayTwoAnim.gameObject.SetActive(true);
		sprayTwoAnim.PlayFrom(0);
		sprayTwoAnim.AnimationCompleted = OnSprayDone;
	}
	
	/// <summary>
	/// Parallel lists: the same index refers to the same wake's sprite and root object.
	/// </summary>
	private List<tk2dSprite> wakeList = new List<tk2dSprite>();
	private List<GameObject> wakeObjList = new List<GameObject>();
	
	/// <summary>
	/// Time of the last placed wake. Starting at -10 lets the first wake appear at once.
	/// </summary>
	private float timeSinceLastWake = -10;
	
	private float lastWakeUpdate = -1;
	private float wakeUpdateInterval = 0.1f;
	private float wakeAlphaDecrease = 0.2f;
	/// <summary>
	/// Every 0.1 s all wakes lose 0.2 alpha, so a fresh wake fades out over about five steps, or
	/// half a second. A new wake is placed only after timeBetweenWakes, and only while on board and
	/// on the water.
	/// </summary>
	private void UpdateWake() {
		
		if (Time.time - lastWakeUpdate > wakeUpdateInterval) {
			
			for (var i = 0; i < wakeList.Count; i++) {
				
				wakeList[i].Alpha -= wakeAlphaDecrease;
			}
			
			lastWakeUpdate = Time.time;
		}
		
		if (Time.time - timeSinceLastWake < animSettings.timeBetweenWakes) {
			return;
		}
		
		if (inAir) {
			return;
		}
		
		if (!onBoard) {
			return;
		}
		
		// Round robin: the oldest wake in the pool is the one moved.
		currentWake++;
		if (currentWake >= wakeList.Count) {
			currentWake = 0;
		}
		
		var wake = wakeObjList[currentWake];
		var wakeSprite = wakeList[currentWake];
		
		wakeSprite.Alpha = 1.0f;
		
		// Scatter is random on all three axes within plus or minus wakeRandomScatter.
		float rs = animSettings.wakeRandomScatter;
		Vector3 randomScatter = new Vector3(UnityEngine.Random.Range(-rs, rs), UnityEngine.Random.Range(-rs, rs), UnityEngine.Random.Range(-rs, rs));
		wake.transform.position = transform.position + randomScatter;
		wake.transform.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, Vector3.forward);
		
		timeSinceLastWake = Time.time;
	}
	
	/// <summary>
	/// Height of the second collision circle, used by the gizmo and by GetWrenchTarget for targets
	/// that ask for an upper collider.
	/// </summary>
	public float upperColliderOffset = 10f;
	
	/* Debug draws */
	private void OnDrawGizmos () {
		
		// Draws the collision circles and the wrench probe in the editor only.
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, radius);
		
		Vector3 upperColPos = transform.position;
		upperColPos.y += upperColliderOffset;
		
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(upperColPos, radius);
		
		if (hasWrench) {
			Gizmos.color = Color.red;
			Vector3 wrenchCheckPos = WrenchPos();
			Gizmos.DrawWireSphere(wrenchCheckPos, wrenchRadius);
		}
	}
	
	/// <summary>
	/// At angle 0 with wrenchDist 20, the probe sits 20 units along +x from the surfer.
	/// </summary>
	private Vector3 WrenchPos() {
		Vector3 wrenchCheckPos = transform.position;
		wrenchCheckPos.x += Mathf.Cos(angle) * wrenchDist;
		wrenchCheckPos.y += Mathf.Sin(angle) * wrenchDist;
		
		return wrenchCheckPos;
	}
	
	/// <summary>
	/// Runs for every surfer instance, so Space calls SwingWrench on each one, and the checks there
	/// decide which of them actually swing.
	/// </summary>
	private void UpdateWrench () {
		
		if (Time.time - timeSinceWrench > wrenchAnimReset) {
			isWrenching = false;
		}
		
		if (Input.GetKeyDown(KeyCode.Space)) {
			SwingWrench();
		}
	}
	
	/// <summary>
	/// Needs the cooldown to have passed, a wrench, and no grab being held. A miss still starts the
	/// cooldown and the attack frames.
	/// </summary>
	public void SwingWrench () {
		
		// cooldown test
		
		if (Time.time - timeSinceWrench <= wrenchCooldown) {
			return;
		}
		
		if (!hasWrench) {
			return;
		}
		
		if (trickHeldDown) {
			return;
		}
		
		var target = GetWrenchTarget();
		
		// seagull pts
		if (target != null) {
		
			PlaySound(animSettings.hitSound);
			
			// A SurferController target subtracts this vector in ReceiveWrenchForce, so it is
			// pushed against the attacker's heading.
			var forceVector = new Vector3(Mathf.Cos(angle) * 100.0f, Mathf.Sin(angle) * 100.0f, 0);
			target.ReceiveWrenchForce(forceVector);
			
			// True when this hit dropped the target's health to 0 or below.
			var killed = target.GetWrenched(wrenchDamage);
			
			float antagAwesomePnts = 0;
			
			if (target is SurferController) {
				if (killed) {
					ShowBonusText("TOTALLY WRENCHED!", transform.position, Color.white, 1.0f);
					antagAwesomePnts = 1000;
					
					if (trickController != null) {
						trickController.AddPoints(1000, "WRENCHED");
					}
					
				}
				else {
					ShowBonusText(SurferController.GetAwesomeWord()+" SMASH!", transform.position, Color.white, 1.0f);
					antagAwesomePnts = 500;
					if (trickController != null) {
						trickController.AddPoints(500, "WRENCHED");
					}
				}
			}
			else if (target is Seagull) {
				ShowBonusText(SurferController.GetAwesomeWord()+" BIRD SMASH!", transform.position, Color.white, 1.0f);
				antagAwesomePnts = 400;
				if (trickController != null) {
					trickController.AddPoints(400, "BIRD SMASH");
				}
				if (isPlayer) {
					PlaySound(animSettings.trickSoundTwo);
				}
			}
			
			
			// In the air the bonus joins the jump and gets the landing multipliers; on the water
			// it is banked at once.
			if (inAir) {
				currentTrickPoints += antagAwesomePnts;
			}
			else {
				totalTrickPoints += (int)antagAwesomePnts;
			}
			
		}
		
		isWrenching = true;
		
		if (target == null) {
			PlaySound(animSettings.swingSound);	
		}
		
		timeSinceWrench = Time.time;
		
	}
	
	/// <summary>
	/// Cleared and refilled on each call rather than being made anew.
	/// </summary>
	private List<IWrenchTarget> wrenchables = new List<IWrenchTarget>();
	
	
	/* test for a wrenchable target, null if none found */
	public IWrenchTarget GetWrenchTarget () {
		
		var wrenchPos = WrenchPos();
		
		wrenchables.Clear();
		
		for (var sCount = 0; sCount < gameController.surfers.Count; sCount++) {
			wrenchables.Add(gameController.surfers[sCount]);
		}
		
		for (var gullCount = 0; gullCount < gameController.seagulls.Count; gullCount++) {
			wrenchables.Add(gameController.seagulls[gullCount]);
		}
		
		foreach (var w in wrenchables) {
			
			// A seagull casts to null, which never equals this, so only the surfer itself is
			// skipped.
			if (w as SurferController == this) {
				continue;
			}
			
			if (!w.CanBeWrenched()) {
				continue;
			}
			
			var wPos = w.WorldPos();
			
			var dist2 = Vector3.SqrMagnitude(wPos-wrenchPos);
			
			bool lowerColliderHit = dist2 < wrenchRadius*wrenchRadius + w.Radius*w.Radius;
			
			bool upperColliderHit = false;
			
			if (w.UseUpperCollider()) {
				
				// Upper collider targets are tested against the attacker's own raised circle,
				// which is enlarged by the target's inflater.
				var interactRadius = radius + w.RadiusInflater;
				
				Vector3 playerUpperColPos = transform.position;
				playerUpperColPos.y += upperColliderOffset;
				
				dist2 = Vector3.SqrMagnitude(wPos-playerUpperColPos);
				upperColliderHit = dist2 < interactRadius*interactRadius + w.Radius*w.Radius;
			}
			
			if (lowerColliderHit || upperColliderHit) {
				return w;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// IWrenchTarget members: a surfer uses only its base circle, with no inflater and no upper
	/// collider.
	/// </summary>
	public float Radius {
		get {
			return radius;
		}
	}
	
	public float RadiusInflater {
		get {
			return 0;	
		}
	}
	
	public bool UseUpperCollider () {
		return false;
	}
	
	public Vector3 WorldPos () {
		return transform.position;
	}
	
	/// <summary>
	/// In flight the push changes the flight velocity; on the water it goes into collisionVector,
	/// which decays.
	/// </summary>
	public void ReceiveWrenchForce (Vector3 deltaForce) {
		
		if (inAir) {
			launchVector -= deltaForce;
		}
		else {
			collisionVector -= deltaForce;
		}
	}
	
	/// <summary>
	/// With the default health of 50 and damage of 10, the fifth hit bails the surfer. Earlier hits
	/// make a non-player surfer complain or show red text for the player.
	/// </summary>
	public bool GetWrenched (float damage) {
		
		health -= damage;
		
		if (health <= 0) {
			
			// Records on the game model that the SurfAce surfer was knocked off.
			if (surferID == SurferID.SurfAce) {
    			GameModel.GetInstance().hasWrenchedSurfAce = true;
			}
			
			bailMessage = "WRENCHED!";
			
			Bail();
			
			return true;
		}
		else {
			if (!isPlayer) {
				HurtChat();
			}
			else {
				ShowBonusText("WRENCHED!", transform.position, Color.red, 1f);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A bailed surfer has both flags cleared, so it cannot be targeted again.
	/// </summary>
	public bool CanBeWrenched () {
		return (canCollide && onBoard);
	}
	
	private float lastTrickTime = -1;
	
	public float minTrickHoldTime = 0.3f;
	
	private float currentTrickMultiplier = 1f;
	
	/* grab the trick */
	public void BeginTrick () {
		
		if (!knowsTrick) {
			return;
		}
		
		if (!inAir) {
			return;
		}
		
		// A new grab must wait 0.5 s after the last release.
		if (Time.time - lastTrickTime < 0.5f) {
			return;
		}
		
		trickHeldDown = true;
		trickDownTime = Time.time;
		
		trickGrabPoints = 0;
		
	}
	
	/* let go of the trick */
	public void EndTrick () {
		
		// Releases after minTrickHoldTime bank the floored grab points. With pointsAccum 100, a
		// 1.3 s hold accrues for about 1.0 s and gives about 100.
		if (!trickHeldDown) {
			return;
		}
		
		trickHeldDown = false;
		
		lastTrickTime = Time.time;
		
		var downTime = Time.time - trickDownTime;
		
		// trickier
		if (downTime > minTrickHoldTime) {
			
			// add to score
			int ptsToAdd = Mathf.FloorToInt(trickGrabPoints);
			currentTrickPoints += ptsToAdd;
			
			if (trickController != null) {
				trickController.UpdateCountup(0);
				trickController.AddPoints(ptsToAdd, "Superbro");
			}
			
			if (isPlayer) {
				PlaySound(animSettings.trickSoundTwo);
			}
			
			trickGrabPoints = 0;
		}
		
	}
	
	
	///
	/// had to restructure on the surfer's end because GetMouseButtonUp() doesn't register
	/// for mouse button up when the mouse leaves and enters the window
	private void UpdateTrick () {
		
		// Points accrue only after minTrickHoldTime has passed, and scale with frame time so the
		// rate is per second.
		if (trickHeldDown) {
			if (Time.time - trickDownTime > minTrickHoldTime) {
				var ptsToAdd = pointsAccum * Time.deltaTime;
				trickGrabPoints += ptsToAdd;
				
				if (trickController != null) {
					trickController.UpdateCountup((int)trickGrabPoints);
				}
				
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// While paused nothing runs, including the last-frame snapshot, so no deltas build up.
		if (gameController.IsPaused) {
			return;
		}
		
		// Animation reads the angle before physics moves the surfer. The snapshot at the end feeds
		// next frame's angle delta and Bail's speed sample.
		UpdateTrick();
		UpdateAnimation();
		UpdatePhysics();
		UpdateWake();
		UpdateWrench();
		
		CheckBailConditions();
		
		lastAngle = angle;
		lastInAir = inAir;
		lastX = transform.position.x;
	}
	
	/* Looks at angle and velocity to figure out which anim to use. Moves the animation by setting the frame. */
	public void UpdateAnimation () {
		
		var xAngle = Mathf.Cos(angle);
		var yAngle = Mathf.Sin(angle);
		
		int startFrame = animSettings.surfingStartFrame;
		int endFrame = animSettings.surfingEndFrame;
		
		if (isWrenching) {
			startFrame = animSettings.attackStartFrame;
			endFrame = animSettings.attackEndFrame;
		}
		
		// A held grab is checked after wrenching, so its frames take priority.
		if (trickHeldDown) {
			startFrame = animSettings.supermanStartFrame;
			endFrame = animSettings.supermanEndFrame;
		}
		
		int numFrames = endFrame - startFrame;
		
		// Maps the heading onto the clip. With 16 frames, angle 0 gives round(0.25*16) = 4, and -π
		// gives -4. Because C# % keeps the sign, that -4 is wrapped to 12 below.
		int frame = Mathf.RoundToInt((angle+Mathf.PI/2.0f)/(Mathf.PI*2) * numFrames) % numFrames;
		
		if (frame < 0) {
			frame += numFrames;
		}
		
		frame += startFrame;
		
		// A custom animation overrides the heading frame, stops at customFrameEnd and calls the
		// callback from then on.
		if (customAnim && customFrame >= 0) {
			customFrame += customFramerate;
			frame = (int)customFrame;
			if (frame > customFrameEnd) {
				frame = customFrameEnd;
				if (onDoneCustomAnim != null) {
					onDoneCustomAnim();
				}
			}
		}
		
		if (isAnimating) {
			spriteAnimator.SetFrame(frame-1);
			boardSpriteAnimator.SetFrame(frame-1);
		}
		
		// Draws the heading as a red line in the scene view.
		Debug.DrawLine(transform.position, transform.position+new Vector3(xAngle * 100.0f, yAngle*100.0f, 0), Color.red);
		
	}
	
	// move and calc angle - needs to happen in update for parallaxscroller to see correct position/delta
	private void UpdatePhysics () {
		if (!inAir) {
			
			float xAngle = Mathf.Cos(angle);
			float yAngle = Mathf.Sin(angle);
			
			// On the water, an off-board surfer still drifts at surfSpeed along angle, which Bail
			// set to 0.
			transform.localPosition += new Vector3(xAngle, yAngle)*surfSpeed*Time.deltaTime;
			
			if(onBoard)
			{
				// Each of these terms adds a non-negative amount. Heading straight down, where sin
				// is -1, adds surfDownSpeedMultiplier * TimeScaler.
				if (yAngle > 0) {
					surfSpeed += yAngle * surfUpSpeedMultiplier * TimeUtil.TimeScaler;
				}
				
				if (yAngle < 0) {
					surfSpeed += Mathf.Abs(yAngle) * surfDownSpeedMultiplier * TimeUtil.TimeScaler;
				}
				
				if (xAngle < 0) {
					surfSpeed += Mathf.Abs(xAngle) * surfBackwardsSpeedMultiplier * TimeUtil.TimeScaler;
				}
				
				if (surfSpeed < minimumSurfSpeed && !customAnim) {
					surfSpeed *= TimeUtil.ScaleMultiplier(minimumSurfSpeedCatchupMultiplier);
				}
				
				surfSpeed *= TimeUtil.ScaleMultiplier(surfSpeedConstantMultiplier);
				
				// Speed is capped after the multipliers, so topSurfSpeed is never exceeded on the
				// water.
				surfSpeed = Mathf.Min(topSurfSpeed, surfSpeed);
				
				if (transform.position.y > wave.waveBreakY) {
					StartJump(xAngle, yAngle);
				}
			}
			
		}
		else {
			// Flight integrates velocity with gravity and sums turning for trick scoring; falling
			// below the break line lands.
			launchVector.y += gravity * Time.deltaTime;
			transform.localPosition += launchVector * Time.deltaTime;
			airtimeAbsAngleDelta += Mathf.Abs(angle - lastAngle);
			
			HandleRotationScore();
			
			if (transform.position.y < wave.waveBreakY) {
				EndJump();
			}
		}	
		// Runs in both states, so bumps also change the flight velocity.
		CheckSurferCollisions();
	}
	
	private void StartJump (float dx, float dy) {
		inAir = true;
		// At angle π/4 and surfSpeed 600, the launch velocity is about (424, 424).
		launchVector = new Vector3(dx, dy, 0)*surfSpeed;
		launchStartAngle = angle;
		// For a launch angle of 2.0 rad, floor(2.0/1.5708) = 1, giving 1.5708.
		rotationStartAngle = Mathf.Floor(launchStartAngle / (Mathf.PI*0.5f)) * Mathf.PI * 0.5f;
		threeSixtiesSinceLaunch = 0;
		backsideThreeSixtiesSinceLaunch = 0;
		lastRotationIndex = 0;
		
		
		airtimeAbsAngleDelta = 0;
		currentTrickPoints = 0;
		
		hadCrazyAirtime = false;
		hadCrazyDistance = false;
		
		launchX = transform.position.x;
		didOneEighty = false;
		totalSpins = 0;
		
		currentTrickPoints += baseJumpScore;
		// The trick UI is started only when the jump itself is worth points.
		if (trickController != null && baseJumpScore > 0) {
			trickController.StartTrick();
			if (trickController != null) {
				trickController.AddPoints(baseJumpScore, "AIR");
			}
		}
		
		PlaySound(animSettings.splashSound);
		
		MakeSpray(angle);
	}
	
	private void EndJump () {
		// Cleared first so that CheckBailConditions' behind-the-break test applies. A bail there
		// clears onBoard, and HandleLandingScore then banks nothing.
		inAir = false;
		
		PlaySound(animSettings.splashSound);
		
		CheckBailConditions();
		HandleLandingScore();
		
		if (trickController != null) {
			trickController.EndTrick();
		}
		
		MakeSpray(-angle);
	}
	
	/// <summary>
	/// Every on-board surfer runs this loop, so an overlapping pair is pushed apart by both of
	/// their checks each frame, with 70 units of velocity per push.
	/// </summary>
	private void CheckSurferCollisions () {
		
		if (!onBoard) {
			return;
		}
		
		bool hadCollision = false;
		
		foreach (SurferController s in gameController.surfers) {
			
			if (s == this) {
				continue;
			}
			
			if (!s.canCollide) {
				continue;
			}
			
			float dist2 = Vector3.SqrMagnitude(s.transform.position-transform.position);
			
			if (dist2 < (radius * radius + s.radius * s.radius)) {
				
				// launch in opposite directions
				float angleTowardsOther = Mathf.Atan2(transform.position.y-s.transform.position.y, transform.position.x-s.transform.position.x);
				Vector3 forceVector = new Vector3(Mathf.Cos(angleTowardsOther) * 70, Mathf.Sin(angleTowardsOther) * 70, 0);
				
				if (inAir) {
					launchVector += forceVector;
				}
				else {
					collisionVector += forceVector;
				}
				
				if (s.inAir) {
					s.launchVector -= forceVector;
				}
				else {
					s.collisionVector -= forceVector;
				}
				
				if (isPlayer) {
					s.CollisionChat();
				}
				
				PlaySound(animSettings.errorSound);
				
				hadCollision = true;
			}
		}
		
		if (hadCollision && isPlayer && Time.time - lastCollisionTime > 1.5f) {
			lastCollisionTime = Time.time;
		}
		
		// Decay is per frame, not per second: after 10 frames about 0.9^10 ≈ 0.35 of the push
		// remains.
		transform.position += collisionVector * Time.deltaTime;
		collisionVector *= 0.9f;
	}
	
	/// <summary>
	/// Sounds play only for surfers within the horizontal on-screen band.
	/// </summary>
	public void PlaySound (AudioClip clip) {
		if (IsOnscreen()) {
			SoundKit.instance.playSound(clip);
		}
	}
	
	public bool IsOnscreen () {
		
		// Tests x only: with a native width of 1024, the band is within ±665.6 of the camera's x.
		if (transform.position.x > camera2D.transform.position.x - camera2D.nativeResolutionWidth * 0.65f) {
			if (transform.position.x < camera2D.transform.position.x + camera2D.nativeResolutionWidth * 0.65f) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Bails when behind the wave break while on the water, or below the wave bottom at any time.
	/// Bail ignores repeat calls.
	/// </summary>
	private void CheckBailConditions () {
		
		if (transform.position.x < wave.waveBreakPosX && !inAir) {
			Bail();
		}
		if (transform.position.y < wave.waveBottomY) {
			Bail();
		}
	}
	
	private void HandleRotationScore () {
		float a = angle - launchStartAngle;
		// The cast truncates toward zero, so 6.5 rad gives 1 and -6.5 gives -1. A full turn either
		// way is detected.
		var idx = (int)(a/(Mathf.PI*2.0f));
		
		// Only a forward half turn counts, and only once per jump before any full spin.
		if (a >= Mathf.PI && !didOneEighty && totalSpins == 0) {
			
			if (isPlayer) {
				PlaySound(animSettings.trickSoundOne);
			}
			
			didOneEighty = true;
			currentTrickPoints += 50;
			if (trickController != null) {
				trickController.AddSpinPoints(50, "180", true);
			}
		}
		
		int idxDelta = idx - lastRotationIndex;
		if (idxDelta != 0) {
			totalSpins++;
			// Rebasing on the current angle returns idx to 0 next frame, so each full turn is
			// counted once.
			launchStartAngle = angle;
			
			var ptsToAdd = 0;
			string awesomeMsg = string.Empty;
			
			if (isPlayer) {
				PlaySound(animSettings.trickSoundOne);
			}
			threeSixtiesSinceLaunch += Mathf.Abs(idxDelta);
			ptsToAdd = GetRotationPoints(totalSpins);
			
			// The label grows with spins in this jump: the second spin shows "720".
			awesomeMsg = ((totalSpins) * 360).ToString();
			if (trickController != null) {
				trickController.AddSpinPoints(ptsToAdd, awesomeMsg, true);
			}
			
			currentTrickPoints += ptsToAdd;
		}
		
		// Each of these bonuses pays 500 at most once per jump. Distance counts in either x
		// direction.
		if (transform.position.y >= wave.megaVertY && !hadCrazyAirtime) {
			currentTrickPoints += 500;
			hadCrazyAirtime = true;
			if (isPlayer) {
				PlaySound(animSettings.trickSoundTwo);
			}
			if (trickController != null) {
				trickController.AddPoints(500, GetAwesomeBigWord()+ " AIRTIME");
			}
		}
		
		var dx = transform.position.x - launchX;
		if (Mathf.Abs(dx) >= wave.crazyDistanceX && !hadCrazyDistance) {
			currentTrickPoints += 500;
			hadCrazyDistance = true;
			if (isPlayer) {
				PlaySound(animSettings.trickSoundTwo);
			}
			if (trickController != null) {
				trickController.AddPoints(500,  GetAwesomeBigWord() + " DISTANCE");
			}
		}
		
	}
	
	/// <summary>
	/// Scores from threeSixtiesSinceLaunch: one turn gives 100, five give 500, six or more give
	/// 600, and none gives 0.
	/// </summary>
	private int GetRotationPoints (int numRotations) {
		
		if (threeSixtiesSinceLaunch == 1) {
			return 100;
		}
		if (threeSixtiesSinceLaunch == 2) {
			return 200;
		}
		if (threeSixtiesSinceLaunch == 3) {
			return 300;
		}
		if (threeSixtiesSinceLaunch == 4) {
			return 400;
		}
		if (threeSixtiesSinceLaunch == 5) {
			return 500;
		}
		if (threeSixtiesSinceLaunch >= 6) {
			return 600;
		}
		
		return 0;
		
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so each entry can be chosen.
	/// </summary>
	public static string GetAwesomeWord () {
		return awesomeWords[UnityEngine.Random.Range(0, awesomeWords.Length)];
	}
	
	private string GetAwesomeBigWord () {
		return awesomeBigWords[UnityEngine.Random.Range(0, awesomeBigWords.Length)];
	}
	
	private string GetBroName () {
		return broNameWords[UnityEngine.Random.Range(0, broNameWords.Length)];
	}
	
	/// <summary>
	/// Picks uniformly, null entries included; Chat drops nulls, so some picks say nothing.
	/// </summary>
	void CollisionChat () {
		Chat(collisionChats[UnityEngine.Random.Range(0, collisionChats.Length)]);
	}
	
	void SawTrickChat () {
		Chat(sawTrickChat[UnityEngine.Random.Range(0, sawTrickChat.Length)]);
	}
	
	void LandedTrickChat () {
		Chat(landedTrickChat[UnityEngine.Random.Range(0, landedTrickChat.Length)]);
	}
	
	void SawBailChat () {
		Chat(bailChat[UnityEngine.Random.Range(0, bailChat.Length)]);
	}
	
	void HurtChat () {
		Chat(hurtChat[UnityEngine.Random.Range(0, hurtChat.Length)]);
	}
	
	/// <summary>
	/// lastChatTime and lastChatMessage change only when a line is actually shown.
	/// </summary>
	private void Chat (string message) {
		
		if (Time.time - lastChatTime < 6f) {
			return;
		}
		
		if (chatBubble == null) {
			return;
		}
		
		if (!canChat) {
			return;
		}
		
		if (message == null) {
			return;
		}
		
		if (lastChatMessage == message) {
			return;
		}
		
		lastChatMessage = message;
		
		chatBubble.Init(message);
		
		lastChatTime = Time.time;
	}

	private void HandleLandingScore () {
		
		float surfAngle = angle;
		
		Vector3 surfVector = new Vector3(Mathf.Cos(surfAngle), Mathf.Sin(surfAngle), 0);
		
		// The cosine of the angle between the heading and the current flight velocity: aligned
		// gives 1, and 90 degrees off gives 0.
		float similarity = Vector3.Dot(surfVector.normalized, launchVector.normalized);
		
		string message = null;
		Color landingColor = Color.green;
		
		// Still holding a grab, or landing with the heading tilted upward, bails before any band
		// is checked.
		if (trickHeldDown) {
			Bail();
		}
		else if (Mathf.Sin(angle) > 0) {
			Bail();	
		}
		else if (similarity > perfectLandingThreshold) {
			landingColor = Color.green;
			
			
			if (isPlayer) {
				PlaySound(animSettings.trickSoundThree);
			}
			
			if (trickController != null) {
				trickController.AddMultiplier(1.0f, GetAwesomeWord()+" LANDING");
			}
			
			currentTrickMultiplier+=1;
			
			// A perfect landing also adds 1 to this jump's multiplier. The new speed comes from
			// the flight velocity's length.
			surfSpeed = launchVector.magnitude * landingSpeedMultiplierPerfect;
		}
		else if (similarity > goodLandingThreshold) {
			surfSpeed = launchVector.magnitude * landingSpeedMultiplier;
		}
		else if (similarity > sketchyLandingThreshold) {
			surfSpeed = launchVector.magnitude * landingSpeedMultiplierSketchy;
		}
		else {
			Bail();
		}

		
		// Skipped after any bail above, so a bailed jump's points are not banked.
		if (onBoard) {
			
			if (!string.IsNullOrEmpty(message) && isPlayer) {
				ShowBonusText(message, transform.position, landingColor, 1.0f);
			}
			
			if (isPlayer && gameModel.HasHat) {
				currentTrickMultiplier += 1;
				if (trickController != null) {
					trickController.AddMultiplier(1.0f, "RAD HAT");
				}
			}
			
			// With 650 points, trickMultiplier 1, and a perfect landing plus hat for a multiplier
			// of 3, this banks 1950.
			currentTrickPoints = Mathf.Ceil(currentTrickPoints * trickMultiplier * currentTrickMultiplier);
			
			highestTrickPoints = (int)Mathf.Max(currentTrickPoints, highestTrickPoints);
			totalTrickPoints += (int)currentTrickPoints;
			currentTrickPoints = 0;
			currentTrickMultiplier = 1.0f;
			
			// A player landing prompts a nearby surfer to comment, while a non-player landing
			// makes this surfer speak.
			if (isPlayer) {
				var surfer = GetNearbySurfer();
				if (surfer != null) {
					surfer.SawTrickChat();
				}
			}
			else {
			 	LandedTrickChat();
			}
		}
	}
	
	public void Bail() {
		
		// Runs once per surfer, since everything below starts with onBoard being cleared.
		if (!onBoard) {
			return;
		}
		
		if (trickController != null) {
			trickController.Clear();
		}
		
		onBoard = false;
		
		PlaySound(animSettings.bailSound);
		
		if (isPlayer) {
			var surfer = GetNearbySurfer();
			if (surfer != null) {
				surfer.SawBailChat();
			}
		}
	
		if (OnBail != null) {
			OnBail();
		}
	
		if (chatBubble != null) {
			chatBubble.gameObject.SetActive(false);
		}
		
		canCollide = false;
		
		// Samples the last frame's x movement as a speed: 12 units moved gives 360, and the sign
		// follows the direction.
		surfSpeed = (transform.position.x - lastX) * 30;
		
		inAir = false;
		angle = 0;

		// HidePlayer removes itself when it runs, so it fires once, after the fall frames finish.
		onDoneCustomAnim += HidePlayer;
		PlayCustomAnim(animSettings.fallStartFrame, animSettings.fallEndFrame, 0.2f);
		
		boardSpriteAnimator.gameObject.SetActive(false);
		// Replaces the hidden board with a spinning copy that keeps its color, clip and frame. The
		// copy gets ±10 x jitter and a random spin speed and direction.
		var boardLaunchAnim = Instantiate(animSettings.boardSpinAnim, boardSpriteAnimator.transform.position, Quaternion.identity) as GameObject;
		var boardLaunch = boardLaunchAnim.GetComponent<BoardLaunchAnimation>();
		boardLaunch.launchVector.x = surfSpeed + UnityEngine.Random.Range(-10f, 10f);
		boardLaunch.GetComponent<tk2dSprite>().color = boardSpriteAnimator.Sprite.color;
		boardLaunch.animDelta += UnityEngine.Random.value * 5.0f;
		if (UnityEngine.Random.value < 0.5f)
			boardLaunch.animDelta *= -1.0f;
		boardLaunch.animator.Play(boardSpriteAnimator.CurrentClip);
		boardLaunch.animator.Pause();
		boardLaunch.anim = boardSpriteAnimator.CurrentFrame;
		if (underBoardSpriteAnimator != null) {
			if (underBoardSpriteAnimator.CurrentClip != null) {
				boardLaunch.underAnimator.Play(underBoardSpriteAnimator.CurrentClip);
				boardLaunch.underAnimator.Pause();
				
			} else {
				boardLaunch.underAnimator.gameObject.SetActive(false);
			}
		} else {
			boardLaunch.underAnimator.gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Deactivating the object also stops its Update.
	/// </summary>
	private void HidePlayer () {
		onDoneCustomAnim -= HidePlayer;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Frames move by framerate per UpdateAnimation call. Frames 10 to 20 at 0.2 take 50 calls, and
	/// then the end callback fires.
	/// </summary>
	private void PlayCustomAnim (int startFrame, int endFrame, float framerate = 0.1f) {
		customAnim = true;
		customFrame = startFrame;
		customFramerate = framerate;
		customFrameEnd = endFrame;
		spriteAnimator.Pause();
		boardSpriteAnimator.Pause();
	}
	
	/* finds another surfer on board and near the camera, null if none found */
	private SurferController GetNearbySurfer (bool includeInAir = false) {
		
		foreach (SurferController s in gameController.surfers) {
			
			if (s == this) {
				continue;
			}
			
			if (!s.onBoard) {
				continue;
			}
			
			if (s.inAir && !includeInAir) {
				continue;
			}
			
			float surferX = s.transform.position.x;
			float cameraX = camera2D.transform.position.x;
			
			if (surferX > cameraX - camera2D.nativeResolutionWidth * 0.6f) {
				if (surferX < cameraX + camera2D.nativeResolutionWidth * 0.6f) {
					return s;
				}
			}
		}
		
		return null;
	}

	public void ShowBonusText (string message, Vector3 position, Color color, float scale = 1f, bool shift = true) {
		
		position.y -= 30f;
		
		var bonusTextObj = Instantiate(gameController.bonusTextPrefab, position, Quaternion.identity) as GameObject;
		// Parented to the camera so the text stays with the view.
		bonusTextObj.transform.parent = camera2D.transform;
		bonusTextObj.transform.position = position;
		// In head-to-head play, the layer limits the text to this player's camera.
		if (gameController.IsHead2Head) {
			if (isPlayerTwo) {
				ApplyLayer(bonusTextObj, LayerMask.NameToLayer("PlayerTwoCam"));

			} else {
				ApplyLayer(bonusTextObj, LayerMask.NameToLayer("PlayerOneCam"));
			}
		}
		var bonusText = bonusTextObj.GetComponent<BonusText>();
		bonusText.Init(message, color, scale);

		var pos = bonusTextObj.transform.position;
		
		if (shift) {
			if (lastBonusText != null) {
				// Keeps new text from rising above the last text plus the shift: with the last at
				// 100, shift.y -20 and the new one at 120, the new text goes to 80.
				pos.y = Mathf.Min(gameController.bonusTextShift.y + lastBonusText.transform.position.y, pos.y);
			}
			
			bonusTextObj.transform.position = pos;
			numBonusTextSinceReset++;
		}
		lastBonusText = bonusText;
	}

	/// <summary>
	/// Sets the layer on the object and, recursively, on every descendant.
	/// </summary>
	void ApplyLayer (GameObject obj, int layer) {
		obj.layer = layer;

		foreach (Transform i in obj.transform) {
			ApplyLayer(i.gameObject, layer);
		}
	}
}
