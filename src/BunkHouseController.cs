/*
 * Runs the bunkhouse scene as one coroutine. It first picks the night's dialog from the model's
 * sequence ID, then shows that dialog with the chosen talker. It may play a rock-paper-scissors
 * game and show a follow-up dialog based on the result, then puts the characters to bed and fades
 * to the next scene. The dialog builder methods do more than return a chain of items. As side
 * effects they set the talker, the win and lose dialogs, the win action, the series length and the
 * rigging flags that the coroutine reads later. So a builder must run before anything that reads
 * that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BunkHouseController : MonoBehaviour {

    public AudioClip backgroundMusic;
    public AudioClip rpsMusic;
    public AudioClip zoomInSound;
    public AudioClip zoomOutSound;
    public SoundKit.SKSound bgSound;
    public RockPaperScissorsController rpsController;
    public DialogSystem dialogSystem;
    public Transform backgroundTransform;
    public Transform backgroundRPSTransform;
    public Transform backgroundNormalTransform;
    public tk2dSprite backgroundSprite;
    public Color backgroundRPScolor;
    public string nextSceneName;
    public DudeToIDMap[] dudeMap;
    public Transform playerSleepAnchor;
	public Transform talkerSleepAnchor;
	public Transform talkerAnchor;

    /// <summary>
    /// Set by whichever dialog builder ran last; the coroutine reads it to find the talker's
    /// sprite, to choose the bed and to name the RPS opponent.
    /// </summary>
    private SurferID talkerID;
    /// <summary>
    /// Becomes true only through PlayRPS. That happens when a choice item's accept action fires
    /// during the first dialog, or when BeatSurfAceDialog calls it directly.
    /// </summary>
    private bool playRPS;
    private DialogItem winRPSDialog;
    private DialogItem loseRPSDialog;
    private System.Action winRPSaction;
    /// <summary>
    /// Series length passed to StartGame. Builders set 3, except the Surf Ace rematch, which sets
    /// 7.
    /// </summary>
    int rpsSeries = 3;
    public DialogSequenceID testSequence;
    public bool forceTestLose;
    public bool forceTestWin;
    public bool testMode;
    /// <summary>
    /// Set only by BeatSurfAceDialog; it sends the coroutine down the game-over ending instead of
    /// the normal bedtime one.
    /// </summary>
    private bool showBeatSurfAceSequence;

    /// <summary>
    /// Filled on the first call to GetDialogByID. It maps each sequence ID to a builder method that
    /// is invoked fresh on every lookup.
    /// </summary>
    public Dictionary<DialogSequenceID, System.Func<DialogItem>>  sequenceTable;

    void Awake() {
        // Called in Awake so the Fader instance is obtained before Start, and therefore before the
        // sequence that later fades through it.
        Fader.GetInstance();
    }

    // Use this for initialization
    void Start () {
        // Start resets the default here; a builder called later in the sequence may overwrite it,
        // for example to 7.
        rpsSeries = 3;
        StartCoroutine(BunkhouseSequence());
    }

    IEnumerator BunkhouseSequence() {
        // The looped bunkhouse music starts only when music volume is above zero, so bgSound can
        // stay null; later uses check for that.
        if (backgroundMusic != null && SoundKit.instance.musicVolume > 0.0f)
        {
            this.bgSound = SoundKit.instance.playSoundLooped(this.backgroundMusic);
        }
        // Rigging is cleared before the builder runs, because the builder may set it again for
        // this night's opponent.
        rpsController.riggedPlayerLoss = false;
        rpsController.riggedPlayerWin =  false;

        DialogItem dialog = null;

        GameModel model = GameModel.GetInstance();
        // This call must come before GetDudeByID below, since the builder it invokes is what sets
        // talkerID.
        dialog = GetDialogByID(model.nextBunkhouseDialog);

		// Assumes dudeMap holds an entry for the talker; GetDudeByID returns null otherwise.
		tk2dSpriteAnimator dude = GetDudeByID(talkerID);
		// A negative x scale means the sprite is mirrored, so it is flipped back. For example, an
		// x of -1 becomes 1, and the talker then stands in its unmirrored pose at the anchor.
		if (dude.transform.localScale.x < 0.0f) {
			Vector3 oldScale = dude.transform.localScale;
			oldScale.x *= -1.0f;
			dude.transform.localScale = oldScale;
		}
		dude.transform.position = talkerAnchor.position;
		dude.GetComponent<tk2dSprite>().scale = new Vector3(2.0f, 2.0f, 2.0f);
		dude.Play("StandLeft");
		yield return new WaitForSeconds(0.5f);
        dialogSystem.gameObject.SetActive(true);
        // Waits for the whole dialog chain. A choice item accepted in this chain can set playRPS
        // before the check below.
        yield return StartCoroutine(dialogSystem.DialogSequence(dialog));



        if (playRPS) {
            // don't reset if you lose to SA
            if (model.consecutiveRPSlosses >= 1 && talkerID != SurferID.SurfAce) {
                rpsController.riggedPlayerWin = true;
            }
            
            yield return StartCoroutine(StartRPSGame(rpsSeries));
            if (rpsController.DidPlayerWin()) {
                model.consecutiveRPSlosses = 0;
                Debug.Log("PlayerWonDialog");
                // The win action runs only after the full win dialog chain finishes, including any
                // chained item notice.
                yield return StartCoroutine(dialogSystem.DialogSequence(winRPSDialog));
                if (winRPSaction != null) winRPSaction();
            }
            else {
                model.consecutiveRPSlosses++;
                Debug.Log("PlayerLostDialog");
                yield return StartCoroutine(dialogSystem.DialogSequence(loseRPSDialog));
            }
            // Logged after each game that is played, whether it was won or lost.
            Flurry.AddParameter("Won", rpsController.DidPlayerWin());
            Flurry.AddParameter("Opponent", rpsController.opponentName);
            Flurry.LogEvent("PlayRPS");
        }

        // In this branch the player takes the top bed and the talker is moved into the player's
        // bed. The scene then switches to the game-over scene, and yield break skips the normal
        // ending.
        if (showBeatSurfAceSequence) {
            PutPlayerInTopBed();
            yield return new WaitForSeconds(2.0f);
            PutTalkerInPlayerBed();
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(dialogSystem.DialogSequence(DialogItem.Create("My life is ruined!", SurferID.SurfAce)));
            // give sufer a bit so that splat sound can be heard
            yield return new WaitForSeconds(0.5f);
            Fader.GetInstance().FadeAndSwitch(null, Constants.GAMEOVER_SCENE, null);
            yield break;
        }
        // On the normal path the player is always put in bed here, even if a decline or win
        // dialog's open action already did so.
        PutPlayerInBed();
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(Fader.SkippableWait(0.5f));

        // Fades out the SoundKit background track, which holds the RPS music if a game was played,
        // and then the bunkhouse loop if one was started.
        if (SoundKit.instance.backgroundSound != null)
        {
                SoundKit.instance.backgroundSound.fadeOut(1.0f);
        }
        if (bgSound != null) {
            bgSound.fadeOut(1.0f);
        }
        // Leaves for the story scene with the model's day-start string, using the camp background.
        Fader.GetInstance().FadeAndSwitch(GameModel.GetInstance().GetDayStartString(), Constants.STORY_SCENE, Constants.CAMP_BACKGROUND);
    }

    /// <summary>
    /// Plays one RPS game. It swaps music, zooms the background into the game framing, then waits
    /// until the controller reports the game is over. After that it restores the music and zooms
    /// back out.
    /// </summary>
    IEnumerator StartRPSGame(int series) {

        if (rpsMusic != null) {
            
            if (bgSound != null) {
                // The bunkhouse loop is muted rather than stopped, so it can be faded back in
                // after the game.
                bgSound.Volume = 0.0f;
            }
            SoundKit.instance.playBackgroundMusic(this.rpsMusic, true);
        }


        if (zoomInSound != null) {
            SoundKit.instance.playSound(zoomInSound);
        }
        // The opponent name is set before the game, so the analytics call after the game can read
        // it.
        rpsController.opponentName = talkerID.GetSurferName();
        // The zoom-in finishes, which takes about one second, before StartGame is called.
        yield return StartCoroutine(BackgroundTransition(backgroundRPSTransform,backgroundRPScolor));
        rpsController.StartGame(series);
        // Polls once per frame until the controller clears gameRunning.
        while (rpsController.gameRunning) {
            yield return 0;
        }

        if (zoomOutSound != null) {
            SoundKit.instance.playSound(zoomOutSound);
        }
        SoundKit.instance.backgroundSound.fadeOut(1.0f);
        if (bgSound != null) {
            // The bunkhouse loop fades back in over 2 seconds while the RPS track fades out over 1
            // second.
            bgSound.fadeIn(2.0f);
        }
        yield return StartCoroutine(BackgroundTransition(backgroundNormalTransform, Color.white));
    }

    /// <summary>
    /// Linear search of dudeMap; the first entry with a matching id wins, and null is returned when
    /// none match.
    /// </summary>
    tk2dSpriteAnimator GetDudeByID(SurferID id) {
        foreach (DudeToIDMap map in dudeMap) {
            if (map.id == id)
                return map.dude;
        }
        return null;
    }

    /// <summary>
    /// Runs the transform tween and the color tween together, both lasting 1 second. The wait of
    /// the same length lets callers yield until both finish.
    /// </summary>
    IEnumerator BackgroundTransition(Transform targTrans, Color targetColor) {
        Go.to(backgroundTransform, 1.0f, 
            new GoTweenConfig()
            .position(targTrans.position)
            .rotation(targTrans.rotation)
            .scale(targTrans.localScale)
            .setEaseType(GoEaseType.SineInOut));
        Go.to(backgroundSprite, 1.0f,
            new GoTweenConfig()
            .colorProp("color", targetColor)
            .setEaseType(GoEaseType.SineInOut));
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// First-day Surf Ace dialog: a short chain ends in a yes-or-no choice for the top bunk.
    /// Accepting sets playRPS; declining shows a bed notice and puts the player in bed.
    /// </summary>
    DialogItem DefaultDialog() {

        talkerID = SurferID.SurfAce;
        
        DialogItem firstdialog = DialogItem.Create("Nice surfing out there, chump.\nDead last, as usual?", talkerID);
        DialogItem seconddialog = DialogItem.Create("Ha ha, just kidding.\n...But not really.", talkerID);
        DialogItem choicedialog = DialogItem.Create("Let's play rock paper scissors for the top bunk tonight, okay?", talkerID, true);
        DialogItem declineDialog = DialogItem.Create("You decide to go to bed early.\nIn the bottom bunk.", null, false, Constants.ITEM_BED_ICON);
        DialogItem finaldialog = DialogItem.Create("Tough luck champ.\nEnjoy the bottom bunk.", talkerID);

        firstdialog.nextItem = seconddialog;
        seconddialog.nextItem = choicedialog;
        choicedialog.acceptAction = PlayRPS;
        choicedialog.declineItem = declineDialog;
        // The Surf Ace takes the top bed when the closing line opens.
        finaldialog.openAction = PutTalkerInBed;
        declineDialog.openAction = PutPlayerInBed;
        // The same closing line is used for a win and a loss. The game is set up for a rigged
        // loss, and no win action is set.
        winRPSDialog = finaldialog;
        loseRPSDialog = finaldialog;
        rpsSeries = 3;
        rpsController.riggedPlayerLoss = true;
        rpsController.riggedPlayerWin = false;

        return firstdialog;
    }

    DialogItem TipsDialog() {

        // The tips chain has no choice item, so playRPS stays false and the scene goes straight to
        // bed afterward.
        talkerID = SurferID.Slater;

        DialogItem dlg0 = DialogItem.Create("Hey dude? Let me give you a tip.", talkerID);
        // Each item is chained behind the previous one with ComesAfter, so only the head of the
        // chain is returned.
        DialogItem dlg1 = DialogItem.Create("The other surfers won't respect you until you get more points than them.", talkerID).ComesAfter(dlg0);
        DialogItem.Create("They might even give you things, in exchange for something.", talkerID).ComesAfter(dlg1);

        return dlg0;
    }

    DialogItem CoolItDialog() {

        talkerID = SurferID.SurfAce;

        DialogItem dlg0 = DialogItem.Create("You better cool it with that wrench out there bro !!!", talkerID);
        DialogItem.Create("Somebody is gonna get hurt!", talkerID).ComesAfter(dlg0);

        return dlg0;
    }

    /// <summary>
    /// Rematch with the Surf Ace. No choice is offered: PlayRPS is called directly, so a 7-game
    /// series always follows this chain.
    /// </summary>
    DialogItem BeatSurfAceDialog() {

        talkerID = SurferID.SurfAce;

        DialogItem dlg0 = DialogItem.Create("You really smashed me up with that wrench brah!!", talkerID);
        DialogItem dlg1 = DialogItem.Create("Let's end this right here and now, mano-a-mano.", talkerID).ComesAfter(dlg0);
        DialogItem dlg2 = DialogItem.Create("If you win, you can have the top bunk, capice?", talkerID).ComesAfter(dlg1);
        DialogItem.Create("Let's do this thing.", talkerID).ComesAfter(dlg2);

        rpsSeries = 7;
        PlayRPS();

        winRPSDialog = DialogItem.Create("I can't believe it!!\nI'm retiring from surfing.", talkerID);
        winRPSaction = delegate() {
            GameModel model = GameModel.GetInstance();
            model.HasBeatSurfAce = true;
        };
        rpsController.riggedPlayerWin = true;
        // Set before the game is played, so the ending with the swapped beds runs after the game
        // whatever its result.
        showBeatSurfAceSequence = true;

        return dlg0;
    }

    /// <summary>
    /// Logs the analytics event when the player declines, for whatever talkerID is current when
    /// the dialog is built, so callers must set talkerID first.
    /// </summary>
    DialogItem GetDeclineRPSDialog() {

        string opponent = talkerID.GetSurferName();
        DialogItem declineDialog = DialogItem.Create("You decide to go to bed early.", null, false, Constants.ITEM_BED_ICON);
        declineDialog.openAction = delegate() {
            Flurry.AddParameter("Opponent", opponent);
            Flurry.LogEvent("DeclineRPS");
            PutPlayerInBed();
        };

        return declineDialog;
    }

    /// <summary>
    /// Follows the shared pattern of the Beat builders. A choice item offers the game, and
    /// declining uses GetDeclineRPSDialog. A win shows a line followed by an item notice, and the
    /// win action records the beaten surfer and grants that surfer's reward in the model.
    /// </summary>
    DialogItem BeatAxleDialog() {

        talkerID = SurferID.Axle;
        DialogItem dlg0 = DialogItem.Create("You ranked higher than me today huh?", talkerID);
        DialogItem dlg1 = DialogItem.Create("That's cool. I'm not very good at surfing...", talkerID).ComesAfter(dlg0);
        DialogItem dlg2 = DialogItem.Create("You can have my extra surfing gear, on one condition...", talkerID).ComesAfter(dlg1);
        DialogItem dlg3 = DialogItem.Create("You have to beat me at rock paper scissors.", talkerID, true).ComesAfter(dlg2);
        dlg3.acceptAction = PlayRPS;
        dlg3.declineItem = GetDeclineRPSDialog();
        loseRPSDialog = DialogItem.Create("Better luck next time.", talkerID);
        winRPSDialog = DialogItem.Create("You won? Dude bro, i'm totally choked.", talkerID);
        // The item notice is chained after the win line, so it shows before winRPSaction runs.
        DialogItem dlg4 = DialogItem.Create("Got Item ^cFgFF[Surfer Gear]^cFFFF\n^cFF0FPoints Multiplier increased!", null, false, Constants.ITEM_HAT_ICON).ComesAfter(winRPSDialog); 
        winRPSaction = delegate() {
            GameModel model = GameModel.GetInstance();
            model.BeatSurfer(talkerID);
            model.HasHat = true;
        };
        rpsSeries = 3;
        // Axle and Biff set a rigged win here. Sergio and Slater do not, so for them only the
        // loss-streak rule in the coroutine can rig a win.
        rpsController.riggedPlayerWin = true;
        return dlg0;
    }

    DialogItem BeatBiffDialog() {

        talkerID = SurferID.Biff;

        DialogItem dlg0 = DialogItem.Create("Did you just beat me bro?\nThat's gnarly.", talkerID);
        DialogItem dlg1 = DialogItem.Create("Maybe one day you'll take down the Surf Ace. Probably not though.", talkerID).ComesAfter(dlg0);
        DialogItem dlg2 = DialogItem.Create("I've got a spare board that does faster spins, you can have it...", talkerID).ComesAfter(dlg1);
        DialogItem dlg3 = DialogItem.Create("If you beat me at rock paper scissors.", talkerID, true).ComesAfter(dlg2);
        dlg3.acceptAction = PlayRPS;
        dlg3.declineItem = GetDeclineRPSDialog();

        loseRPSDialog = DialogItem.Create("Too bad. See you on the surf!", talkerID);
        winRPSDialog = DialogItem.Create("Oh dang, did you cheat? Here's the board as promised...", talkerID);
        DialogItem dlg4 = DialogItem.Create("Got Item ^cFgFF[New Board]^cFFFF\n^cFF0FSpin Speed increased!", null, false, Constants.ITEM_BOARD_ICON).ComesAfter(winRPSDialog);
        winRPSaction = delegate() {
            GameModel model = GameModel.GetInstance();
            model.BeatSurfer(talkerID);
            model.HasBoard = true;
        };
        rpsSeries = 3;
        rpsController.riggedPlayerWin = true;
        return dlg0;
    }
    
        
    /// <summary>
    /// Unlike the Axle and Biff builders, this one leaves the rigging flags unchanged, so the game
    /// is unrigged unless a previous loss triggers the streak rule.
    /// </summary>
    DialogItem BeatSergioDialog() {

        talkerID = SurferID.Sergio;

        DialogItem dlg0 = DialogItem.Create("Bogus!! I can't believe you beat me.", talkerID);
        DialogItem dlg1 = DialogItem.Create("Do you want to be as good as the Surf Ace?", talkerID).ComesAfter(dlg0);
        DialogItem dlg2 = DialogItem.Create("I can teach you a rad new trick bro.", talkerID).ComesAfter(dlg1);
        DialogItem dlg3 = DialogItem.Create("Just beat me at rock paper scissors, and I'll show you how.", talkerID, true).ComesAfter(dlg2);
        dlg3.acceptAction = PlayRPS;
        dlg3.declineItem = GetDeclineRPSDialog();

        loseRPSDialog = DialogItem.Create("Another win for Sergio! Better luck tomorrow huh dude?", talkerID);
        winRPSDialog = DialogItem.Create("Duuuuuude, that ain't fair!! Okay I'll show you how it's done.", talkerID);
        DialogItem dlg4 = DialogItem.Create("Press and hold the ^cFgFF[MIDDLE]^cFFFF of the screen while in the air to rack up ^cFF0FMONDO POINTS^cFFFF.", null, false, Constants.ITEM_TRICK_ICON).ComesAfter(winRPSDialog); 
        winRPSaction = delegate() {
            GameModel model = GameModel.GetInstance();
            model.BeatSurfer(talkerID);
            model.KnowsTrick = true;
        };
        rpsSeries = 3;
        return dlg0;
    }

    /// <summary>
    /// The wrench is offered first, and the game is then required before the player receives it.
    /// The win action records the beaten surfer and sets HasWrench.
    /// </summary>
    DialogItem BeatSlaterDialog() {

        talkerID = SurferID.Slater;
        DialogItem dlg0 = DialogItem.Create("What a rad day out on the surf huh dude?", talkerID);
        DialogItem dlg1 = DialogItem.Create("What? You beat me? No way bro! I'll take your word for it.", talkerID).ComesAfter(dlg0);
        DialogItem dlg2 = DialogItem.Create("Tell you what bro, I know how you can take down the Surf Ace.", talkerID).ComesAfter(dlg1);
        DialogItem dlg3 = DialogItem.Create("Take this wrench, and smash him off his board.", talkerID).ComesAfter(dlg2);
        DialogItem dlg4 = DialogItem.Create("It's all yours, oh but first let's play rock paper scissors!", talkerID, true).ComesAfter(dlg3);
        dlg4.acceptAction = PlayRPS;
        dlg4.declineItem = GetDeclineRPSDialog();
        loseRPSDialog = DialogItem.Create("Maybe this wrench isn't for you after all. Better luck next time!", talkerID);
        winRPSDialog = DialogItem.Create("Here you go. Swing the wrench by tapping the ^cFgFF[LEFT]^cFFFF and ^cFgFF[RIGHT]^cFFFF sides of the screen at the same time.", talkerID);
        DialogItem dlg5 = DialogItem.Create("Got Item ^cFgFF[WRENCH]^cFFFF\n^cFF0FWatch out Surf Ace!", null, false, Constants.ITEM_WRENCH_ICON).ComesAfter(winRPSDialog); 
        winRPSaction = delegate() {
            GameModel model = GameModel.GetInstance();
            model.BeatSurfer(talkerID);
            model.HasWrench = true;
        };
        rpsSeries = 3;
        return dlg0;
    }

    /// <summary>
    /// Each bed helper moves a sprite to an anchor, sets an x scale of -1 to mirror it, and plays
    /// the Sleep animation. They differ only in which sprite moves and which anchor it goes to.
    /// </summary>
    void PutPlayerInBed() {
        tk2dSpriteAnimator dude = GetDudeByID(SurferID.You);
        dude.transform.position = playerSleepAnchor.position;
        dude.transform.localScale = new Vector3(-1,1,1);
        dude.Play("Sleep");
    }

    /// <summary>
    /// The top bed is the talker's sleep anchor. It is used for the player only in the ending where
    /// the Surf Ace is beaten.
    /// </summary>
    void PutPlayerInTopBed() {
        tk2dSpriteAnimator dude = GetDudeByID(SurferID.You);
        dude.transform.position = talkerSleepAnchor.position;
        dude.transform.localScale = new Vector3(-1,1,1);
        dude.Play("Sleep");
    }

    void PutTalkerInBed() {
        tk2dSpriteAnimator dude = GetDudeByID(talkerID);
        dude.transform.position = talkerSleepAnchor.position;
        dude.transform.localScale = new Vector3(-1,1,1);
        dude.Play("Sleep");
    }

    void PutTalkerInPlayerBed() {
        tk2dSpriteAnimator dude = GetDudeByID(talkerID);
        dude.transform.position = this.playerSleepAnchor.position;
        dude.transform.localScale = new Vector3(-1,1,1);
        dude.Play("Sleep");
    }

    void PlayRPS() {
        this.playRPS = true;
    }

    /// <summary>
    /// Returns null for an ID that has no builder. Each successful lookup builds new dialog items
    /// and repeats the builder's side effects on this controller.
    /// </summary>
    public DialogItem GetDialogByID(DialogSequenceID id) {
        if (sequenceTable == null) {
            sequenceTable = 
                new Dictionary<DialogSequenceID, System.Func<DialogItem>> {
                {DialogSequenceID.SurfAceFirstDay, DefaultDialog},
                {DialogSequenceID.TipsAboutOtherSurfers, TipsDialog},
                {DialogSequenceID.BeatAxle, BeatAxleDialog},
                {DialogSequenceID.BeatBiff, BeatBiffDialog},
                {DialogSequenceID.BeatSergio, BeatSergioDialog},
                {DialogSequenceID.BeatSlater, BeatSlaterDialog},
                {DialogSequenceID.BeatSurfAce, BeatSurfAceDialog},
                {DialogSequenceID.CoolItWrenchy,CoolItDialog } 
            };
        }
        if (sequenceTable.ContainsKey(id)) {
            return sequenceTable[id]();
        }

        return null;
    }
	
}
