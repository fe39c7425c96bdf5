/*
 * Registers every scene builder with the engine and builds the race scenes. Every race mode gets
 * the game controller, camera, wave, HUD, pause menu and player surfer. Story adds five AI rivals
 * and the tutorial, Head2Head adds a second player with its own camera and keys, and SunsetRace
 * swaps the seagulls for coins, sun and sky tint. The helpers for figure libraries and gear are
 * shared with the menu scenes. Fields filled through Set are named by string, so a renamed field
 * is not caught at compile time.
 */
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The scenes, built in code as the engine would load them. The races share one builder.
/// </summary>
static partial class Scenes
{
	/// <summary>
	/// The story, practice, sunset and head-to-head scenes all run Race and differ only in the mode
	/// each lambda passes. Names come from Constants, and the usage text and the tests use those
	/// same names.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(Constants.TITLE_SCENE, Title);
		Engine.RegisterScene(Constants.STORY_SCENE, () => Race(SurfMode.Story));
		Engine.RegisterScene(Constants.PRACTICE_SCENE, () => Race(SurfMode.Practice));
		Engine.RegisterScene(Constants.SUNSET_RACE_SCENE, () => Race(SurfMode.SunsetRace));
		Engine.RegisterScene(Constants.HEAD2HEAD_SCENE, () => Race(SurfMode.Head2Head));
		Engine.RegisterScene(Constants.RESULTS_SCENE, SurfResults);
		Engine.RegisterScene(Constants.BUNKHOUSE_SCENE, BunkHouse);
		Engine.RegisterScene(Constants.GAMEOVER_SCENE, GameOver);
		Engine.RegisterScene(Constants.MULTIPLAYER_LOBBY_SCENE, MultiplayerLobby);
	}

	/// <summary>The poses of a character figure on the results, bunkhouse, lobby and title screens.</summary>
	public static tk2dSpriteAnimation DudeLibrary()
	{
		// The clip names before each colon are the ones used elsewhere: StandFront on the title
		// screen, and PodiumWin and PodiumLose on the results podium.
		return Library("StandFront:2", "StandLeft:2", "PodiumWin:4", "PodiumLose:4", "Sleep:2");
	}

	/// <summary>Boards (Default first), the Dolphin's underside, hats and weapons.</summary>
	public static tk2dSpriteAnimation GearLibrary()
	{
		// All eleven entries carry 16, the same value given as the BoardSpin's endFrame in
		// AnimSettings.
		return Library("Default:16", "Flame:16", "Arrow:16", "Dolphin:16", "Rocket:16", "DolphinBottom:16",
			"BackwardsHat:16", "Sombrero:16", "TopHat:16", "SpaceHelmet:16", "Wrench:16");
	}

	/// <summary>Gives a figure its hat, board, underside and weapon parts, shown by the equipped gear.</summary>
	public static PlayerAnimChanger Gear(GameObject figure, tk2dSpriteAnimator board)
	{
		// The changer goes on the figure itself. The underside, hat and weapon animators are
		// children at (0, 0), (0, 20) and (15, 5), while the board animator comes from the caller,
		// so the closet and the race each supply their own.
		PlayerAnimChanger changer = figure.AddComponent<PlayerAnimChanger>();
		changer.boardAnimator = board;
		changer.underBoardAnimator = Animator("UnderBoard", figure.transform, GearLibrary());
		changer.hatAnimator = Animator("Hat", figure.transform, GearLibrary(), 0, 20);
		changer.weaponAnimator = Animator("Weapon", figure.transform, GearLibrary(), 15, 5);
		return changer;
	}

	/// <summary>
	/// Builds one race for the given mode. Order matters wherever objects point to one another: the
	/// camera exists before the wave, HUD and trick UI that use it, and the player and its controls
	/// exist before the Story tutorial and sunset parts that refer to them.
	/// </summary>
	static void Race(SurfMode mode)
	{
		SurfGameController game = Add<SurfGameController>("SurfGameController");
		game.gameplayMode = mode;
		game.backgroundMusic = new[] { Clip("surf1"), Clip("surf2") };
		game.waveLoopClip = Clip("waveloop");
		game.pauseSound = Clip("pause");

		tk2dCamera camera = Add<tk2dCamera>("Camera", null, 200, 0);
		WaveController wave = Add<WaveController>("Wave");
		wave.camera2D = camera;
		wave.waveBreakY = 0;
		wave.waveBottomY = -450;
		wave.megaVertY = 500;
		wave.crazyDistanceX = 900;
		wave.waveBreak = Sprite("WaveBreak", null, "wavebreak", -700, -200).transform;
		Sprite("Foam", wave.waveBreak, "foam").gameObject.AddComponent<WaveBreakAnimation>();
		WaveRepeater repeater = Add<WaveRepeater>("WaveRepeater");
		repeater.camera2D = camera;
		repeater.waveBackgroundOne = Sprite("WaveBackground", null, "wave").transform;
		repeater.waveBackgroundTwo = Sprite("WaveBackgroundNext", null, "wave").transform;

		SurfAnimSettings anim = AnimSettings();
		// The bonus text is built once in the scene and handed to Prefab. Its shadow sits 2 right
		// of and 2 below the main text.
		GameObject bonusText = Obj("BonusText");
		BonusText bonus = bonusText.AddComponent<BonusText>();
		bonus.textMesh = Text("Bonus", bonusText.transform);
		bonus.shadowText = Text("BonusShadow", bonusText.transform, "", 2, -2);
		game.bonusTextPrefab = Prefab(bonusText);

		// Private HUD fields are filled by name through Set. Every HUD object is a child of the
		// camera, so it moves with the view.
		Set(game, "pointsText", Text("Points", camera.transform, "0", -400, 280));
		Set(game, "highestPointsText", Text("HighestPoints", camera.transform, "0", -400, 250));
		Set(game, "placeText", Text("Place", camera.transform, "", 400, 250));
		game.instructText = Text("Instructions", camera.transform, "HOLD LEFT OR RIGHT TO TURN", 0, 150).gameObject;
		GameObject inputs = Obj("Inputs", camera.transform);
		// The Resume button in the pause menu sends the same Pause message as the pause button.
		game.pauseButton = Button("PauseButton", inputs.transform, game.gameObject, "Pause", 440, 280).gameObject;
		Set(game, "inputsObject", inputs);
		GameObject pauseMenu = Obj("PauseMenu", camera.transform);
		Text("Paused", pauseMenu.transform, "PAUSED", 0, 100);
		Button("Resume", pauseMenu.transform, game.gameObject, "Pause", 0, 20);
		Button("Restart", pauseMenu.transform, game.gameObject, "OnClickRestart", 0, -40);
		Button("MainMenu", pauseMenu.transform, game.gameObject, "GotoMainMenu", 0, -100);
		Set(game, "pauseMenu", pauseMenu);
		game.camera2D = camera;

		SurferController player = Surfer("Player", SurferID.You, 0, -150, game, wave, camera, anim);
		player.isPlayer = true;
		player.trickController = TrickUI(camera);
		// The Gear call reuses the board animator that Surfer made and returns the underside
		// animator, which the surfer keeps as well.
		player.underBoardSpriteAnimator = Gear(player.gameObject, player.boardSpriteAnimator).underBoardAnimator;
		// The controls live on their own object and point at the surfer. The game, the Story
		// tutorial and the sunset parts are all handed this PlayerSurfer.
		PlayerSurfer controls = Add<PlayerSurfer>("PlayerControls");
		controls.surfer = player;
		game.player = player;
		Set(game, "playerSurfer", controls);

		if (mode == SurfMode.Story) {
			// All five rival start y values, -250, -100, -300, -120 and -350, fall inside the AI's
			// -350 to -100 band set in Rival. Axle is kept so the tutorial can use it as the
			// surfer to push.
			SurferController surfAce = Rival("SurfAce", SurferID.SurfAce, 150, -250, game, wave, camera, anim);
			surfAce.isSurfAce = true;
			Set(game, "surfAce", surfAce);
			SurferController axle = Rival("Axle", SurferID.Axle, -150, -100, game, wave, camera, anim);
			Rival("Biff", SurferID.Biff, -250, -300, game, wave, camera, anim);
			Rival("Sergio", SurferID.Sergio, 250, -120, game, wave, camera, anim);
			Rival("Slater", SurferID.Slater, 100, -350, game, wave, camera, anim);

			Tutorial tutorial = Add<Tutorial>("Tutorial", camera.transform);
			tutorial.leftThumb = Sprite("LeftThumb", camera.transform, "thumb", -380, -220);
			tutorial.rightThumb = Sprite("RightThumb", camera.transform, "thumb", 380, -220);
			tutorial.leftFingerThumb = Sprite("MiddleThumb", camera.transform, "thumb_middle", 0, -220);
			// The left thumb slides 300 left, the right thumb 300 right, and the middle thumb 300
			// down.
			tutorial.slideDelta = new Vector3(-300, 0, 0);
			tutorial.slideDeltaRight = new Vector3(300, 0, 0);
			tutorial.slideDeltaFinger = new Vector3(0, -300, 0);
			tutorial.surferToControl = controls;
			tutorial.surferToPush = axle;
		}
		if (mode == SurfMode.Head2Head) {
			// The second player gets its own camera, at the same (200, 0) as the first, and its
			// own trick UI. Its keys are A, D and W, while the first player's controls keep their
			// default keys.
			tk2dCamera cameraTwo = Add<tk2dCamera>("CameraTwo", null, 200, 0);
			SurferController playerTwo = Surfer("PlayerTwo", SurferID.PlayerTwo, 0, -300, game, wave, cameraTwo, anim);
			playerTwo.isPlayer = true;
			playerTwo.isPlayerTwo = true;
			playerTwo.trickController = TrickUI(cameraTwo);
			PlayerSurfer controlsTwo = Add<PlayerSurfer>("PlayerTwoControls");
			controlsTwo.surfer = playerTwo;
			controlsTwo.leftKey = KeyCode.A;
			controlsTwo.rightKey = KeyCode.D;
			controlsTwo.middleKey = KeyCode.W;
			Set(game, "playerTwo", playerTwo);
		}
		// Every mode except the sunset race gets the three seagulls.
		if (mode == SurfMode.SunsetRace) {
			SunsetRace(game, camera, player, controls);
		}
		else {
			for (int i = 0; i < 3; i++) {
				// The gulls start at x 800, 1500 and 2200. Each has its own wrap edges at 700 on
				// either side of the camera, with maxOffset 300.
				Seagull gull = Add<Seagull>("Seagull" + (i + 1), null, 800 + i * 700, 150);
				gull.gameController = game;
				gull.animator = gull.gameObject.AddComponent<tk2dSpriteAnimator>();
				gull.gameObject.AddComponent<tk2dSprite>();
				gull.animator.Library = Library("Fly:4", "Stunned:2");
				SurferReset wrap = gull.gameObject.AddComponent<SurferReset>();
				wrap.leftEdge = Obj("GullLeftEdge" + (i + 1), camera.transform, -700, 0).transform;
				wrap.rightEdge = Obj("GullRightEdge" + (i + 1), camera.transform, 700, 0).transform;
				wrap.maxOffset = 300;
			}
		}
	}

	/// <summary>
	/// Builds one settings object shared by every surfer in the race. The wake, spray and
	/// spinning-board objects are each built once in the scene and handed to Prefab.
	/// </summary>
	static SurfAnimSettings AnimSettings()
	{
		SurfAnimSettings anim = ScriptableObject.CreateInstance<SurfAnimSettings>();
		anim.numWakes = 3;
		anim.timeBetweenWakes = 0.1f;
		anim.wakeRandomScatter = 4;
		GameObject wake = Obj("Wake");
		Animator("WakeSprite", wake.transform, Library("Wake:4"));
		anim.wavePrefab = Prefab(wake);
		GameObject spray = Obj("Spray");
		Animator("SpraySprite", spray.transform, Library("Spray:6:once"));
		anim.sprayPrefab = Prefab(spray);
		BoardLaunchAnimation spin = Add<BoardLaunchAnimation>("BoardSpin");
		spin.gameObject.AddComponent<tk2dSprite>();
		spin.animator = spin.gameObject.AddComponent<tk2dSpriteAnimator>();
		spin.animator.Library = GearLibrary();
		spin.underAnimator = Animator("UnderBoardSpin", spin.transform, GearLibrary());
		// The spun board launches with (0, 400) against a gravity of (0, -1000), stepping 20 per
		// animDelta and ending on frame 16.
		spin.launchVector = new Vector3(0, 400, 0);
		spin.gravityVector = new Vector3(0, -1000, 0);
		spin.animDelta = 20;
		spin.endFrame = 16;
		anim.boardSpinAnim = Prefab(spin.gameObject);
		anim.hitSound = Clip("hit");
		anim.swingSound = Clip("swing");
		anim.splashSound = Clip("splash");
		anim.errorSound = Clip("bump");
		anim.bailSound = Clip("bail");
		anim.trickSoundOne = Clip("trick1");
		anim.trickSoundTwo = Clip("trick2");
		anim.trickSoundThree = Clip("trick3");
		// These frame ranges lie inside the 64 that Surfer builds each surfer library with:
		// surfing 1 to 17, attack 17 to 33, superman 33 to 49, fall 49 to 56. Each range ends
		// where the next one begins.
		anim.surfingStartFrame = 1;
		anim.surfingEndFrame = 17;
		anim.attackStartFrame = 17;
		anim.attackEndFrame = 33;
		anim.supermanStartFrame = 33;
		anim.supermanEndFrame = 49;
		anim.fallStartFrame = 49;
		anim.fallEndFrame = 56;
		return anim;
	}

	/// <summary>
	/// Each player's trick score sits 200 above the centre of that player's camera, with the trick
	/// name 30 below it.
	/// </summary>
	static TrickUIController TrickUI(tk2dCamera camera)
	{
		TrickUIController trickUI = Add<TrickUIController>("TrickUI", camera.transform, 0, 200);
		trickUI.scoreText = Text("TrickScore", trickUI.transform);
		trickUI.trickText = Text("TrickText", trickUI.transform, "", 0, -30);
		return trickUI;
	}

	/// <summary>
	/// Setup shared by players and rivals. The clip library is named from the SurferID, so Axle
	/// gets "Axle:64". The board animator is a child built from the gear library, and the physics
	/// and scoring values are the same for everyone.
	/// </summary>
	static SurferController Surfer(string name, SurferID id, float x, float y, SurfGameController game, WaveController wave, tk2dCamera camera, SurfAnimSettings anim)
	{
		SurferController surfer = Add<SurferController>(name, null, x, y);
		surfer.surferID = id;
		surfer.sprite = surfer.gameObject.AddComponent<tk2dSprite>();
		surfer.spriteAnimator = surfer.gameObject.AddComponent<tk2dSpriteAnimator>();
		surfer.spriteAnimator.Library = Library(id + ":64");
		surfer.boardSpriteAnimator = Animator(name + "Board", surfer.transform, GearLibrary());
		surfer.wave = wave;
		surfer.gameController = game;
		surfer.animSettings = anim;
		surfer.camera2D = camera;
		surfer.radius = 25;
		surfer.turnSpeed = 3;
		surfer.turnSpeedInAir = 4;
		surfer.gravity = -250;
		surfer.pointsAccum = 300;
		// The landing thresholds are private and set by name, falling from 0.95 for perfect to 0.8
		// for good to 0.3 for sketchy.
		Set(surfer, "perfectLandingThreshold", 0.95f);
		Set(surfer, "goodLandingThreshold", 0.8f);
		Set(surfer, "sketchyLandingThreshold", 0.3f);
		return surfer;
	}

	/// <summary>
	/// Adds the AI to a normal surfer, along with a chat bubble 60 above it. The bubble is
	/// deactivated here, so it starts hidden.
	/// </summary>
	static SurferController Rival(string name, SurferID id, float x, float y, SurfGameController game, WaveController wave, tk2dCamera camera, SurfAnimSettings anim)
	{
		SurferController surfer = Surfer(name, id, x, y, game, wave, camera, anim);
		AISurferController ai = surfer.gameObject.AddComponent<AISurferController>();
		ai.surfer = surfer;
		ai.yPosMin = -350;
		ai.yPosMax = -100;
		ai.launchAngleMin = 0.8f;
		ai.launchAngleMax = 1.2f;
		ai.trickPercentage = 0.5f;
		ai.jumpSpeedThresholdMin = 500;
		ai.jumpSpeedThresholdMax = 650;
		ai.buildSpeedMagnitudeMin = 0.5f;
		ai.buildSpeedMagnitudeMax = 0.9f;
		ChatBubble bubble = Add<ChatBubble>(name + "Chat", surfer.transform, 0, 60);
		bubble.textfield = Text(name + "ChatText", bubble.transform);
		bubble.sprite = Add<tk2dSlicedSprite>(name + "ChatBubble", bubble.transform);
		bubble.textLineHeight = 17;
		bubble.gameObject.SetActive(false);
		Set(surfer, "chatBubble", bubble);
		return surfer;
	}

	/// <summary>
	/// Wires the sunset race. Coins spawn ahead of the camera and the player picks them up; the
	/// sun, its reflection and the sky tint make up the day-night parts; there is a sun meter and a
	/// trick meter. A SunsetRaceController is given all of these and is then set on the game by
	/// name.
	/// </summary>
	static void SunsetRace(SurfGameController game, tk2dCamera camera, SurferController player, PlayerSurfer controls)
	{
		CoinGenerator coins = Add<CoinGenerator>("CoinGenerator");
		coins.smallCoinPrefab = Coin("SmallCoin", "coin", 50);
		coins.bigCoinPrefab = Coin("LargeCoin", "bigcoin", 150);
		coins.patternCollection = ScriptableObject.CreateInstance<CoinPatternCollection>();
		// There are three patterns. First, a flat row of 8 small coins 60 apart. Second, an arc of
		// 9 coins whose height is 260 - (i - 4)^2 * 15: i = 4 gives 260 and holds the large coin,
		// while i = 0 and i = 8 give 20. Third, a zigzag of 7 coins alternating y 0 and 80.
		coins.patternCollection.coinPatterns = new[] {
			Pattern(420, Enumerable.Range(0, 8).Select(i => (PatternObjectType.SmallCoin, i * 60f, 0f)).ToArray()),
			Pattern(480, Enumerable.Range(0, 9).Select(i => (i == 4 ? PatternObjectType.LargeCoin : PatternObjectType.SmallCoin, i * 60f, 260f - (i - 4) * (i - 4) * 15f)).ToArray()),
			Pattern(360, Enumerable.Range(0, 7).Select(i => (PatternObjectType.SmallCoin, i * 60f, i % 2 * 80f)).ToArray()),
		}.ToList();
		// Both markers are children of the camera, 700 to its right and 700 to its left.
		coins.spawnTransform = Obj("CoinSpawn", camera.transform, 700, 0).transform;
		coins.despawnTransform = Obj("CoinDespawn", camera.transform, -700, 0).transform;
		coins.spawnAnchorY = -200;
		coins.playerSurfer = player;
		CoinPickup pickup = Add<CoinPickup>("CoinPickup");
		pickup.coinGenerator = coins;
		pickup.surfer = player;

		DayNightController dayNight = Add<DayNightController>("DayNight");
		dayNight.sunSprite = Sprite("Sun", camera.transform, "sun", 0, 200);
		dayNight.sunReflectionSprite = Add<tk2dClippedSprite>("SunReflection", camera.transform, 0, -100);
		dayNight.sunReflectionSprite.SetSprite("sunreflection");
		dayNight.sunLowerY = 300;
		dayNight.multiplierSprite = Sprite("SkyTint", camera.transform, "tint");
		// TintItem is named as a type inside DayNightController. The two bands are warm orange
		// from fade 0.3 to 0.7, then dark blue from 0.7 to 1.
		Set(dayNight, "tintItems", new[] {
			Item(typeof(DayNightController), "TintItem", ("startFadeValue", 0.3f), ("endFadeValue", 0.7f), ("color", new Color(1f, 0.6f, 0.4f))),
			Item(typeof(DayNightController), "TintItem", ("startFadeValue", 0.7f), ("endFadeValue", 1f), ("color", new Color(0.3f, 0.3f, 0.6f))),
		});
		SunMeter sunMeter = Add<SunMeter>("SunMeter", camera.transform, -300, 280);
		sunMeter.sunAnim = Animator("SunMeterSprite", sunMeter.transform, Library("SunMeter:10"));

		SunsetRaceController sunset = Add<SunsetRaceController>("SunsetRace");
		sunset.decayPerSecond = 100;
		TrickMeter meter = Add<TrickMeter>("TrickMeter", camera.transform, 0, 280);
		meter.playerSurfer = controls;
		meter.sunsetRaceController = sunset;
		meter.label = Text("FrenzyLabel", meter.transform, "COIN FRENZY!", 0, 20);
		meter.barBG = Add<tk2dSlicedSprite>("TrickBarBack", meter.transform);
		// The bar background is 106 wide and the bar itself starts 6 wide; both are 12 high.
		meter.barBG.dimensions = new Vector2(106, 12);
		meter.bar = Add<tk2dSlicedSprite>("TrickBar", meter.transform);
		meter.bar.dimensions = new Vector2(6, 12);
		sunset.surfGameController = game;
		sunset.coinGenerator = coins;
		sunset.playerSurfer = controls;
		sunset.coinPickup = pickup;
		sunset.dayNightController = dayNight;
		sunset.sunMeter = sunMeter;
		sunset.trickMeter = meter;
		sunset.timeField = Text("Time", camera.transform, "0:00", 400, 280);
		Set(game, "sunsetRaceController", sunset);
	}

	/// <summary>
	/// A small coin is worth 50 and a large one 150. The sprite is created at the root and then
	/// reparented under the coin before the whole coin goes to Prefab.
	/// </summary>
	static GameObject Coin(string name, string spriteName, int value)
	{
		BaseCoin coin = Add<BaseCoin>(name);
		coin.sprite = Sprite(name + "Sprite", null, spriteName);
		coin.sprite.transform.parent = coin.transform;
		coin.value = value;
		return Prefab(coin.gameObject);
	}

	/// <summary>
	/// Each (type, x, y) tuple becomes an item at z 0, in the order given.
	/// </summary>
	static CoinPattern Pattern(float width, params (PatternObjectType type, float x, float y)[] items)
	{
		CoinPattern pattern = ScriptableObject.CreateInstance<CoinPattern>();
		pattern.width = width;
		pattern.items = items.Select(i => new CoinPattern.Item { objectType = i.type, position = new Vector3(i.x, i.y, 0) }).ToList();
		return pattern;
	}
}
