/*
 * Runs the game over screen. It hides the exit button and a coroutine reveals it after
 * exitButtonDelay seconds, while optional music fades in from silence. When exit is clicked, it
 * resets story progress in GameModel and fades back to the title scene.
 */
using UnityEngine;
using System.Collections;

public class GameOverController : MonoBehaviour {

	public GameObject exitButton;
	public AudioClip backgroundMusic;
	public float exitButtonDelay = 4f;

	void Start () {

		Fader.GetInstance();
		exitButton.SetActive(false);
		StartCoroutine(GameoverSequence());
		
		if (backgroundMusic != null) {
			SoundKit.instance.playBackgroundMusic(backgroundMusic, true);
			// The volume is set to zero right after the music starts so that fadeIn ramps it up
			// over one second instead of starting at full volume.
			SoundKit.instance.backgroundSound.Volume = 0;
			SoundKit.instance.backgroundSound.fadeIn(1f);
    }

  }

  IEnumerator GameoverSequence() {
    yield return new WaitForSeconds(exitButtonDelay);
    exitButton.SetActive(true);
  }

	void Update () {

	}

	void OnClickExit () {
		Flurry.LogEvent("ExitGameover", false);

		GameModel m = GameModel.GetInstance();
		// The win count is bumped before the day, beaten-surfer data and opponent are cleared, so
		// a new story run starts from day 0.
		m.StoryModeWinCount++;
		m.ClearBeatSurferData();
		m.Day = 0;
		m.hasWrenchedSurfAce = false;
	  m.recentlyBeatenOpponent = SurferID.None;

		Fader.GetInstance().FadeAndSwitch(null, Constants.TITLE_SCENE, null);
	}
}
