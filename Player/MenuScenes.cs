/*
 * Builds the menu-side scenes in code: the equipment closet, the results podium, the bunkhouse
 * evening with its dialog and rock-paper-scissors match, the ending, and the multiplayer lobby.
 * Each builder takes no arguments and runs when its scene is loaded. It creates objects through
 * the statically imported Build helpers and stores them in fields of that screen's controller,
 * which is the only link between a controller and its parts. Object names also matter:
 * Program.Click and the tests find buttons and texts by name, so renaming one changes the command
 * or assertion that has to match it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

static partial class Scenes
{
	/// <summary>The equipment closet: gear to click, and the player figure wearing it.</summary>
	static void Title()
	{
		EquipmentController closet = Add<EquipmentController>("EquipmentCloset");
		// The rows sit at y 150, 50, -50 and -150, so hats stack above boards, weapons and tricks.
		// Each row's name order is the one the Equipment summary ties to its enum, so reordering
		// names here reorders the choices.
		closet.hatItems = Equipment("Hat", closet.transform, 150, "None", "BackwardsHat", "Sombrero", "TopHat", "SpaceHelmet");
		closet.boardItems = Equipment("Board", closet.transform, 50, "Default", "Flame", "Arrow", "Dolphin", "Rocket");
		closet.weaponItems = Equipment("Weapon", closet.transform, -50, "None", "Wrench", "Weap3", "Weap4", "Weap5");
		closet.trickItems = Equipment("Trick", closet.transform, -150, "None", "Superbro");

		// The figure has no parent and stands at (-300, -50). Its board is a child 30 below it, so
		// the board moves with the figure.
		tk2dSpriteAnimator body = Animator("Player", null, DudeLibrary(), -300, -50);
		body.Play("StandFront");
		tk2dSpriteAnimator board = Animator("PlayerBoard", body.transform, GearLibrary(), 0, -30);
		// Gear puts the hat, underside and weapon animators on this same figure and reuses the
		// board made just above, so the closet holds a single changer.
		closet.playerAnimChangers = new[] { Gear(body.gameObject, board) }.ToList();
	}

	/// <summary>Clickable items in the order of their enum, named like "Hat_Sombrero".</summary>
	static List<EquipmentItem> Equipment(string kind, Transform parent, float y, params string[] names)
	{
		// Item i sits at x = -100 + i * 100, so five names span -100 to 300 and the two trick
		// items sit at -100 and 0. The sprite name is the object name lowercased: "Hat_Sombrero"
		// looks up "hat_sombrero".
		return names.Select((name, i) => {
			GameObject item = Obj(kind + "_" + name, parent, -100 + i * 100, y);
			item.AddComponent<tk2dSprite>().SetSprite(item.name.ToLower());
			item.AddComponent<tk2dUIItem>();
			return item.AddComponent<EquipmentItem>();
		}).ToList();
	}

	/// <summary>
	/// Builds the results screen: six text rows for places and scores, the best-score and
	/// best-trick lines, seven podium figures, and the Continue and Exit buttons, all handed to the
	/// results controller.
	/// </summary>
	static void SurfResults()
	{
		SurfResultsController results = Add<SurfResultsController>("SurfResults");
		results.backgroundMusic = Clip("results");
		Sprite("Background", null, Constants.PODIUM_BACKGROUND);

		GameObject list = Obj("Results", null, 150, 200);
		results.resultsFields = new tk2dTextMesh[6];
		results.resultsScoreFields = new tk2dTextMesh[6];
		// The six rows start empty and step down 40 apart, from y 0 to -200, under the Results
		// group at (150, 200). Each score sits 250 to the right of its name. The evening tests
		// read them back as Result1..Result6 and ResultScore1..ResultScore6.
		for (int i = 0; i < 6; i++) {
			results.resultsFields[i] = Text("Result" + (i + 1), list.transform, "", 0, -40 * i);
			results.resultsScoreFields[i] = Text("ResultScore" + (i + 1), list.transform, "", 250, -40 * i);
		}

		GameObject bottom = Obj("BottomStuff", null, 0, -250);
		// The plain and NEW versions of each best share one spot, (-200, 0) or (200, 0), so
		// whichever one is shown lands in the same place. The results test expects HighScore to be
		// absent when NewHighScore shows.
		results.highscore = Text("HighScore", bottom.transform, "", -200, 0);
		results.newHighscore = Text("NewHighScore", bottom.transform, "", -200, 0);
		results.bestTrick = Text("BestTrick", bottom.transform, "", 200, 0);
		results.newBestTrick = Text("NewBestTrick", bottom.transform, "", 200, 0);
		results.bottomStuff = bottom;

		// The first three spots form the raised podium, first place at (-250, 40) between (-350,
		// 10) and (-150, -10). Places four to six stand on a lower row at y -120.
		float[][] spots = {
			new[] { -250f, 40f }, new[] { -350f, 10f }, new[] { -150f, -10f },
			new[] { -420f, -120f }, new[] { -250f, -120f }, new[] { -80f, -120f },
		};
		results.dudeTransforms = spots.Select((p, i) => Obj("Podium" + (i + 1), null, p[0], p[1]).transform).ToArray();
		// There are seven figures for six spots, one per surfer including both players. Each is
		// named after its SurferID, such as "Axle", which is how the results test reads that
		// surfer's clip.
		results.dudeMap = new[] { SurferID.Axle, SurferID.Biff, SurferID.Sergio, SurferID.Slater, SurferID.SurfAce, SurferID.You, SurferID.PlayerTwo }
			.Select(id => new DudeToIDMap { id = id, dude = Animator(id.ToString(), null, DudeLibrary()) }).ToArray();

		// Continue carries the replay icon as a child. Both buttons target the results object,
		// with OnClickContinue and OnClickExit.
		tk2dUIItem next = Button("Continue", null, results.gameObject, "OnClickContinue", 380, -250);
		results.continueIcon = Sprite("ContinueIcon", next.transform, "replay");
		Button("Exit", null, results.gameObject, "OnClickExit", -380, -250);
	}

	/// <summary>
	/// Builds the evening scene: the background with two framings, the player and the five rivals,
	/// the dialog box, and the rock-paper-scissors match. The dialog and the match are handed to
	/// the bunkhouse controller as dialogSystem and rpsController.
	/// </summary>
	static void BunkHouse()
	{
		BunkHouseController bunk = Add<BunkHouseController>("BunkHouse");
		bunk.backgroundMusic = Clip("bunkhouse");
		bunk.rpsMusic = Clip("rps");
		bunk.zoomInSound = Clip("zoomin");
		bunk.zoomOutSound = Clip("zoomout");
		bunk.backgroundSprite = Sprite("Background", null, "bunkhouse");
		bunk.backgroundTransform = bunk.backgroundSprite.transform;
		// These two are empty transforms that hold the background's framings. The match framing
		// sits 100 lower at double scale and comes with a dim blue-grey colour.
		bunk.backgroundNormalTransform = Obj("BackgroundNormal").transform;
		bunk.backgroundRPSTransform = Obj("BackgroundRPS", null, 0, -100).transform;
		bunk.backgroundRPSTransform.localScale = new Vector3(2, 2, 1);
		bunk.backgroundRPScolor = new Color(0.4f, 0.4f, 0.5f);
		bunk.playerSleepAnchor = Obj("PlayerSleepAnchor", null, -200, -150).transform;
		bunk.talkerSleepAnchor = Obj("TalkerSleepAnchor", null, -200, 0).transform;
		bunk.talkerAnchor = Obj("TalkerAnchor", null, 150, -100).transform;

		// The others wait out of sight until one of them is called in as the talker.
		tk2dSpriteAnimator you = Animator("You", null, DudeLibrary(), -20, -100);
		you.Sprite.SetSprite("StandFront0");
		// You comes first in the map. The five rivals follow, each created at x 700.
		bunk.dudeMap = new[] { new DudeToIDMap { id = SurferID.You, dude = you } }
			.Concat(new[] { SurferID.Axle, SurferID.Biff, SurferID.Sergio, SurferID.Slater, SurferID.SurfAce }
				.Select(id => new DudeToIDMap { id = id, dude = Animator(id.ToString(), null, DudeLibrary(), 700, -100) })).ToArray();

		// Active from the start: its Start hides its parts before the first dialog opens.
		DialogSystem dialog = Add<DialogSystem>("DialogSystem", null, 0, -220);
		// Everything the dialog shows or hides is parented to DialogBox, which becomes
		// dialog.container.
		GameObject box = Obj("DialogBox", dialog.transform);
		dialog.body = Text("DialogText", box.transform, "", -250, 40);
		// The arrow is the continue button, so it can only be clicked once the text is out.
		dialog.continueArrow = Button("Continue", box.transform, dialog.gameObject, "PressContinue", 400, -50).GetComponent<tk2dSprite>();
		dialog.faceSprite = Sprite("Face", box.transform, null, -400, 0);
		// The face sprite's name list holds every SurferID's face name, skipping IDs whose
		// GetFaceSpriteName is null, followed by the five item icons. The evening test checks that
		// Face shows the talker's face name.
		dialog.faceSprite.Collection.spriteNames = Enum.GetValues(typeof(SurferID)).Cast<SurferID>().Select(id => id.GetFaceSpriteName())
			.Where(face => face != null).Concat(new[] { Constants.ITEM_WRENCH_ICON, Constants.ITEM_HAT_ICON, Constants.ITEM_TRICK_ICON,
				Constants.ITEM_BOARD_ICON, Constants.ITEM_BED_ICON }).ToArray();
		// Accept and Decline sit side by side above the text, at x 200 and 380. The tests click
		// Accept whenever it can be found.
		dialog.acceptButton = Button("Accept", box.transform, dialog.gameObject, "PressAccept", 200, 100).gameObject;
		dialog.declineButton = Button("Decline", box.transform, dialog.gameObject, "PressDecline", 380, 100).gameObject;
		dialog.container = box;
		bunk.dialogSystem = dialog;

		// Every part of the match screen hangs under RPSUI, which becomes uiContainer. The
		// player's name and wins are on the left at x -300, the opponent's on the right at x 300,
		// and the series label is between them.
		RockPaperScissorsController rps = Add<RockPaperScissorsController>("RockPaperScissors");
		GameObject ui = Obj("RPSUI", rps.transform);
		rps.uiContainer = ui;
		rps.leftHand = Hand("LeftHand", ui.transform, -1);
		rps.rightHand = Hand("RightHand", ui.transform, 1);
		rps.winText = Text("WinText", ui.transform, "", 0, 150);
		rps.playerNameText = Text("PlayerName", ui.transform, "", -300, 250);
		rps.playerWinsText = Text("PlayerWins", ui.transform, "", -300, 210);
		rps.opponentNameText = Text("OpponentName", ui.transform, "", 300, 250);
		rps.opponentWinsText = Text("OpponentWins", ui.transform, "", 300, 210);
		rps.seriesText = Text("Series", ui.transform, "", 0, 250);
		// The three choice buttons sit 150 apart under ChoiceButtons, and each sends its Choose
		// message to the match. The rigged-series test clicks them by these names.
		GameObject choices = Obj("ChoiceButtons", ui.transform, 0, -250);
		Button("Rock", choices.transform, rps.gameObject, "ChooseRock", -150, 0);
		Button("Paper", choices.transform, rps.gameObject, "ChoosePaper", 0, 0);
		Button("Scissors", choices.transform, rps.gameObject, "ChooseScissors", 150, 0);
		rps.choiceButtons = choices;
		// A win reuses the gradient's top colour from Constants, and a loss shows in red.
		rps.winColor = Constants.TEXTGRADIENT_TOP;
		rps.loseColor = new Color(1f, 0.3f, 0.3f);
		rps.winSound = Clip("rpswin");
		rps.loseSound = Clip("rpslose");
		bunk.rpsController = rps;
	}

	/// <summary>A hand that comes in from its side of the screen (side -1 left, 1 right, mirrored).</summary>
	static RPSHandController Hand(string name, Transform parent, float side)
	{
		RPSHandController hand = Add<RPSHandController>(name, parent);
		// For side -1 the extended spot is x -150 and the withdrawn spot x -700; for side 1 they
		// are 150 and 700. The sprite starts at the withdrawn x, off at its own side.
		hand.extendedTransform = Obj(name + "Extended", hand.transform, side * 150, 0).transform;
		hand.withdrawnTransform = Obj(name + "Withdrawn", hand.transform, side * 700, 0).transform;
		hand.sprite = Sprite(name + "Sprite", hand.transform, "hand0000", side * 700, 0);
		// The right hand, side 1, gets x scale -1 and rotScaler -1 to mirror the left-hand art.
		// Any side that is not below zero, 0 included, counts as right.
		hand.sprite.scale = new Vector3(side < 0 ? 1 : -1, 1, 1);
		hand.handTransform = hand.sprite.transform;
		hand.rotScaler = side < 0 ? 1 : -1;
		return hand;
	}

	/// <summary>
	/// The ending is a fixed THE END title and an Exit button. The game-over test finds no Exit at
	/// 3.8 s but clicks it at 4.1 s, so Exit stays out of reach for about four seconds.
	/// </summary>
	static void GameOver()
	{
		GameOverController gameOver = Add<GameOverController>("GameOver");
		gameOver.backgroundMusic = Clip("gameover");
		Text("Title", null, "THE END", 0, 150);
		gameOver.exitButton = Button("Exit", null, gameOver.gameObject, "OnClickExit", 0, -200).gameObject;
	}

	/// <summary>
	/// The lobby has four slots at x -300, -100, 100 and 300, each a figure with a name text 80
	/// below it. Only the first name starts as YOU; the rest start empty.
	/// </summary>
	static void MultiplayerLobby()
	{
		MultiplayerLobbyController lobby = Add<MultiplayerLobbyController>("MultiplayerLobby");
		lobby.waitingText = Text("Waiting", null, "WAITING FOR PLAYERS...", 0, 200);
		tk2dUIItem ready = Button("Ready", null, lobby.gameObject, "OnPressReady", 0, -200);
		lobby.readyButton = ready.gameObject;
		// The ready label is a child of the ready button, so it moves and hides with it.
		lobby.readyText = Text("ReadyText", ready.transform, "LET'S GO");
		lobby.playerViewList = Enumerable.Range(0, 4).Select(i => Animator("Player" + (i + 1), null, DudeLibrary(), -300 + i * 200, 0)).ToList();
		lobby.playerNameList = Enumerable.Range(0, 4).Select(i => Text("PlayerName" + (i + 1), null, i == 0 ? "YOU" : "", -300 + i * 200, -80)).ToList();
		Button("Back", null, lobby.gameObject, "OnPressBack", -400, 280);
	}
}
