/*
 * Drives the post-race results screen. Start reads the race results and records from the GameModel
 * singleton, fills the ranking text rows and marks new records. It also shows one character
 * animator on a podium slot for each finisher, and in Story mode it advances the day. The continue
 * and exit handlers wait on the advertising layer, then fade out the music and switch scenes. In
 * Story mode the continue handler first chooses which bunkhouse dialog, if any, plays next.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SurfResultsController : MonoBehaviour
{
    public AudioClip backgroundMusic;
    public tk2dTextMesh[] resultsFields;
    public tk2dTextMesh[] resultsScoreFields;
    public Transform resultsContainer;
    public tk2dTextMesh highscore;
    public tk2dTextMesh newHighscore;
    public tk2dTextMesh bestTrick;
    public tk2dTextMesh newBestTrick;
    public tk2dSprite continueIcon;

    public Transform[] dudeTransforms;
    public DudeToIDMap[] dudeMap;

    public Transform targetTransform;

    public GameObject bottomStuff;

    private static Action ex;

    void Awake()
    {
        Fader.GetInstance();
        Advertising.SurfResultsEnter();
    }

	void Start()
	{
        if (backgroundMusic != null) {
            SoundKit.instance.playBackgroundMusic(this.backgroundMusic, true);
            // Volume is set to zero before fadeIn so the track ramps up from silence over one
            // second.
            SoundKit.instance.backgroundSound.Volume = 0;
            SoundKit.instance.backgroundSound.fadeIn(1f);
        }

        GameModel gm = GameModel.GetInstance();
        if (gm.gameplayMode == SurfMode.Story)
        {
            gm.Day++;
            continueIcon.SetSprite("next");
        }
        List<SurferResult> results = gm.results;
        // Without stored results, a fixed six-entry sample list is shown instead. The last entry
        // sets no id, so it keeps the default SurferID value.
        if (results == null)
        {
            results = new List<SurferResult>();
            results.Add(new SurferResult() { name = "Surf Ace", score = 600, id = SurferID.SurfAce });
            results.Add(new SurferResult() { name = "Slater", score = 500, id = SurferID.Slater });
            results.Add(new SurferResult() { name = "You", score = 450, id = SurferID.You });
            results.Add(new SurferResult() { name = "Sergio", score = 400, id = SurferID.Sergio });
            results.Add(new SurferResult() { name = "Biff", score = 300, id = SurferID.Biff });
            results.Add(new SurferResult() { name = "Axle", score = 100 });
        }

        highscore.text = gm.HighestScore.ToString();
        newHighscore.text = "NEW " + highscore.text;
        bestTrick.text = gm.BestTrick.ToString();
        newBestTrick.text = "NEW " + bestTrick.text;
        // A record counts as new only if it rose above its value at race start. For example, a
        // start value of 400 and a current value of 450 hide the plain text and show "NEW 450",
        // while equal values keep the plain text.
        if (gm.highestScoreOnStart < gm.HighestScore) {
            highscore.gameObject.SetActive(false);
        } else {
            newHighscore.gameObject.SetActive(false);
        }

        if (gm.bestTrickOnStart < gm.BestTrick) {
            bestTrick.gameObject.SetActive(false);
        } else {
            newBestTrick.gameObject.SetActive(false);
        }

        // Every mapped character is hidden first, so only those matched to a result below become
        // visible.
        foreach (var item in dudeMap)
        {
            item.dude.gameObject.SetActive(false);
        }
        
        // Rows beyond the number of results are blanked, so six results on eight fields leave the
        // last two rows empty.
        for (int i = 0; i < resultsFields.Length; ++i)
        {
            if (results.Count <= i) {
                resultsFields[i].text = string.Empty;
                resultsScoreFields[i].text = string.Empty;
            } else {
                SurferResult result = results[i];
                resultsFields[i].text = SurfGameController.AppendOrdinalSuffix(i + 1) + " " + result.name;
                // A positive numSeconds marks a timed result, which is shown as a formatted time
                // instead of the score.
                if (result.numSeconds > 0) {
                    resultsScoreFields[i].text = TimeUtil.FormatSeconds(result.numSeconds);
                } else {
                    resultsScoreFields[i].text = result.score.ToString();
                }
                // The player's row is found by a case-insensitive name match against "you" and
                // drawn with the gradient colours.
                if (results[i].name.ToLower() == "you") {
                    resultsFields[i].useGradient = true;
                    resultsFields[i].color = Constants.TEXTGRADIENT_TOP;
                    resultsFields[i].color2 = Constants.TEXTGRADIENT_BOTTOM;
                    resultsScoreFields[i].useGradient = true;
                    resultsScoreFields[i].color = Constants.TEXTGRADIENT_TOP;
                    resultsScoreFields[i].color2 = Constants.TEXTGRADIENT_BOTTOM;
                }
            }
        }

        // Place 1 plays PodiumWin, places 2 and 3 play PodiumLose, and the rest stand facing
        // front. dudeTransforms needs at least as many slots as there are results. Every result id
        // also needs a dudeMap entry, because the returned animator is used without a null check.
        for (int i = 0; i < results.Count; i++)
        {
            tk2dSpriteAnimator dude = GetDudeByID(results[i].id);
            if (i == 0)
            {
                dude.Play("PodiumWin");
            }
            else if (i < 3)
            {
                dude.Play("PodiumLose");
            }
            else
            {
                dude.Play("StandFront");
            }

            dude.transform.position = dudeTransforms[i].position;
            dude.gameObject.SetActive(true);
        }

        // These two modes hide bottomStuff.
        if (gm.gameplayMode == SurfMode.Head2Head || gm.gameplayMode == SurfMode.SunsetRace)
        {
            bottomStuff.SetActive(false);
        }
	}

    /// <summary>
    /// A linear search that returns the first animator whose id matches, or null when none matches.
    /// </summary>
    private tk2dSpriteAnimator GetDudeByID(SurferID id)
    {
        foreach (var item in dudeMap)
        {
            if (item.id == id)
            {
                return item.dude;
            }
        }
        return null;
    }

	void CanContinue()
	{
	}

    /// <summary>
    /// The click is ignored while the advertising layer blocks input. Otherwise the scene change
    /// runs only inside the callback passed to SurfResultsExit.
    /// </summary>
    void OnClickContinue()
    {
        if (!Advertising.AllowInput()) {
            return;
        }
        
        Flurry.LogEvent("ContinueSurfResults", false);

        Advertising.SurfResultsExit(() => {
            GameModel gm = GameModel.GetInstance();
            if (SoundKit.instance.backgroundSound != null) {
                SoundKit.instance.backgroundSound.fadeOut(1f);
            }

            if (gm.gameplayMode == SurfMode.Story)
            {
                // This call must run before the check below, because it is what writes
                // gm.nextBunkhouseDialog.
                DetermineBunkhouseDialog();
                if (gm.nextBunkhouseDialog != DialogSequenceID.None)
                {
                    // Any chosen dialog sends the player to the bunkhouse scene; with none, the
                    // next story day starts directly.
                    Fader.GetInstance().FadeAndSwitch("Later that night", Constants.BUNKHOUSE_SCENE, Constants.HOUSE_BACKGROUND);
                }
                else
                {
                    Fader.GetInstance().FadeAndSwitch(GameModel.GetInstance().GetDayStartString(), Constants.STORY_SCENE, Constants.CAMP_BACKGROUND);
                }
            }
            else if (gm.gameplayMode == SurfMode.Practice)
            {
                Fader.GetInstance().FadeAndSwitch(null, Constants.PRACTICE_SCENE, null);
            }
            else if (gm.gameplayMode == SurfMode.Head2Head)
            {
                Fader.GetInstance().FadeAndSwitch(null, Constants.HEAD2HEAD_SCENE, null);
            }
            else if (gm.gameplayMode == SurfMode.SunsetRace)
            {
                Fader.GetInstance().FadeAndSwitch(null, Constants.SUNSET_RACE_SCENE, null);
            }
            else
            {
                Fader.GetInstance().FadeAndSwitch(null, Constants.TITLE_SCENE, null);
            }
        });
    }

    /// <summary>
    /// Picks a dialog by priority. A recently beaten Axle, Biff, Sergio or Slater comes first, and
    /// other IDs fall through. Next come the hasWrenchedSurfAce case, which clears its flag, then
    /// one-time dialogs for an equipped wrench, for a score of at least 200, and for a score of at
    /// least 300 with no surfers beaten. Each one-time flag is set when its dialog is chosen.
    /// </summary>
    void DetermineBunkhouseDialog()
    {
        GameModel gm = GameModel.GetInstance();

        // figure out what dialog to fire in the bunkhouse scene
        DialogSequenceID nextBunkhouseDialog = DialogSequenceID.None;
        SurferID recentlyBeatenSurfer = gm.recentlyBeatenOpponent;
        if (recentlyBeatenSurfer != SurferID.None)
        {
            switch (recentlyBeatenSurfer)
            {
                case SurferID.Axle:
                    nextBunkhouseDialog = DialogSequenceID.BeatAxle;
                    break;
                case SurferID.Biff:
                    nextBunkhouseDialog = DialogSequenceID.BeatBiff;
                    break;
                case SurferID.Sergio:
                    nextBunkhouseDialog = DialogSequenceID.BeatSergio;
                    break;
                case SurferID.Slater:
                    nextBunkhouseDialog = DialogSequenceID.BeatSlater;
                    break;
            }
        }

        if (nextBunkhouseDialog == DialogSequenceID.None)
        {
            if (gm.hasWrenchedSurfAce)
            {
                gm.hasWrenchedSurfAce = false;
                nextBunkhouseDialog = DialogSequenceID.BeatSurfAce;
            }
            else if (gm.HasWrench && gm.EquippedWeapon == Weapons.Wrench && !gm.hasDoneCoolItDialog.Get())
            {
                gm.hasDoneCoolItDialog.Set(true);
                nextBunkhouseDialog = DialogSequenceID.CoolItWrenchy;
            }
            else if (!gm.hasDoneBunkDialog.Get() && gm.lastPlayerScore >= 200)
            {
                gm.hasDoneBunkDialog.Set(true);
                nextBunkhouseDialog = DialogSequenceID.SurfAceFirstDay;
            }
            else if (!gm.hasDoneTipsDialog.Get() && gm.NumBeatSurfers == 0 && gm.lastPlayerScore >= 300)
            {
                gm.hasDoneTipsDialog.Set(true);
                nextBunkhouseDialog = DialogSequenceID.TipsAboutOtherSurfers;
            }
        }
        // This is written even when nothing matched, so a dialog chosen after an earlier race is
        // reset to None.
        gm.nextBunkhouseDialog = nextBunkhouseDialog;
    }

    /// <summary>
    /// Uses the same input gate and ad callback as continue, but goes to the title scene in every
    /// mode.
    /// </summary>
    void OnClickExit()
    {
        if (!Advertising.AllowInput()) {
            return;
        }
        
        Flurry.LogEvent("ExitSurfResults", false);

        Advertising.SurfResultsExit(() => {
            if (SoundKit.instance.backgroundSound != null) {
                SoundKit.instance.backgroundSound.fadeOut(1f);
            }

            Fader.GetInstance().FadeAndSwitch(null, Constants.TITLE_SCENE, null);
        });
    }

    void OnClickStats()
    {
    }
}

/// <summary>
/// Serializable so inspector entries can pair a SurferID with the animator that shows that surfer.
/// </summary>
[System.Serializable]  
public class DudeToIDMap {  
    public SurferID id;
    public tk2dSpriteAnimator dude;
}
