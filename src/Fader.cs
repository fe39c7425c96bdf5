using UnityEngine;
using System.Collections;

/// <summary>
/// One fader, kept across scenes: it fades out, shows a line of text over a background, loads the
/// next scene and fades back in. It runs on unscaled time, so a paused game still switches.
/// </summary>
public class Fader : MonoBehaviour {
	
	private static Fader instance;
	
	public float fadeTime = 0.5f;
	public float textTime = 1.5f;
	
	public tk2dSprite overlay;
	public tk2dSprite background;
	public tk2dTextMesh label;
	
	private bool isSwitching;
	
	public static Fader GetInstance () {
		if (instance == null) {
			GameObject go = new GameObject("Fader");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Fader>();
		}
		return instance;
	}
	
	void Awake () {
		overlay = AddPart<tk2dSprite>("FadeOverlay");
		overlay.color = new Color(0f, 0f, 0f, 0f);
		background = AddPart<tk2dSprite>("FadeBackground");
		label = AddPart<tk2dTextMesh>("FadeText");
		background.gameObject.SetActive(false);
		label.gameObject.SetActive(false);
	}
	
	T AddPart<T>(string partName) where T : Component {
		GameObject part = new GameObject(partName);
		part.transform.parent = transform;
		return part.AddComponent<T>();
	}
	
	public void FadeAndSwitch (string text, string sceneName, string backgroundName = null) {
		// A second switch asked for during a fade is dropped.
		if (isSwitching) {
			return;
		}
		isSwitching = true;
		StartCoroutine(FadeAndSwitchSequence(text, sceneName, backgroundName));
	}
	
	IEnumerator FadeAndSwitchSequence (string text, string sceneName, string backgroundName) {
		yield return StartCoroutine(Fade(0f, 1f));
		
		if (text != null) {
			label.text = text;
			label.gameObject.SetActive(true);
			if (backgroundName != null) {
				background.SetSprite(backgroundName);
				background.gameObject.SetActive(true);
			}
			yield return StartCoroutine(SkippableWait(textTime));
			label.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
		}
		
		isSwitching = false;
		Application.LoadLevel(sceneName);
		yield return 0;
		yield return StartCoroutine(Fade(1f, 0f));
	}
	
	IEnumerator Fade (float from, float to) {
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime) {
			overlay.Alpha = Mathf.Lerp(from, to, t / fadeTime);
			yield return 0;
		}
		overlay.Alpha = to;
	}
	
	/// <summary>
	/// Waits the given seconds, or until a key is pressed.
	/// </summary>
	public static IEnumerator SkippableWait (float seconds) {
		for (float t = 0f; t < seconds && !Input.anyKeyDown; t += Time.unscaledDeltaTime) {
			yield return 0;
		}
	}
}
