// Stand-in for the SoundKit audio player. There is no audio device: no sound is made, but a sound's
// volume and its fades really change over time.
using System.Collections.Generic;
using UnityEngine;

public class SoundKit : MonoBehaviour
{
	static SoundKit _instance;
	List<SKSound> sounds = new List<SKSound>();

	public float musicVolume = 1f;
	public SKSound backgroundSound;

	public static SoundKit instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("SoundKit");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<SoundKit>();
			}
			return _instance;
		}
	}

	public SKSound playBackgroundMusic(AudioClip clip, bool loop)
	{
		if (backgroundSound != null) {
			backgroundSound.Stop();
		}
		backgroundSound = Play(clip, loop);
		backgroundSound.Volume = musicVolume;
		return backgroundSound;
	}

	public SKSound playSound(AudioClip clip) { return Play(clip, false); }

	public SKSound playSoundLooped(AudioClip clip) { return Play(clip, true); }

	SKSound Play(AudioClip clip, bool loop)
	{
		SKSound sound = new SKSound { clip = clip, loop = loop };
		// Only looped sounds are ticked, so a fade on a one-shot sound never changes its Volume
		// and the sound never stops here; in SoundKit, a one-shot sound ends when its clip
		// finishes.
		if (loop) {
			sounds.Add(sound);
		}
		return sound;
	}

	void Update()
	{
		foreach (SKSound sound in sounds.ToArray()) {
			sound.Tick(Time.unscaledDeltaTime);
			if (sound.stopped) {
				sounds.Remove(sound);
			}
		}
	}

	public class SKSound
	{
		public AudioClip clip;
		public bool loop;
		internal bool stopped;
		float fadeFrom;
		float fadeTo;
		float fadeTime;
		float fadeElapsed;

		public float Volume { get; set; } = 1f;

		public void fadeIn(float duration) { Fade(1f, duration); }

		/// <summary>Stops the sound once it is silent.</summary>
		public void fadeOut(float duration) { Fade(0f, duration); }

		public void Stop() { stopped = true; }

		void Fade(float to, float duration)
		{
			fadeFrom = Volume;
			fadeTo = to;
			fadeTime = duration;
			fadeElapsed = 0;
		}

		internal void Tick(float dt)
		{
			if (fadeTime <= 0) {
				return;
			}
			fadeElapsed += dt;
			Volume = Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeTime);
			if (fadeElapsed >= fadeTime) {
				fadeTime = 0;
				stopped = Volume <= 0;
			}
		}
	}
}
