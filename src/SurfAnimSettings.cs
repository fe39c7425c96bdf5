/*
 * Holds shared tuning data in a ScriptableObject asset: a count, timing and scatter amount for
 * spawned effects, the effect prefabs, a set of audio clips, and start and end frame numbers in
 * pairs. It has no behaviour of its own, so other code reads these fields.
 */
using UnityEngine;

/// <summary>
/// Effects, sounds and sprite frame ranges shared by the surfers.
/// </summary>
public class SurfAnimSettings : ScriptableObject {
	
	public int numWakes = 10;
	public GameObject wavePrefab;
	public GameObject sprayPrefab;
	public GameObject boardSpinAnim;
	public float timeBetweenWakes = 0.05f;
	public float wakeRandomScatter = 2f;
	
	public AudioClip hitSound;
	public AudioClip swingSound;
	public AudioClip splashSound;
	public AudioClip errorSound;
	public AudioClip bailSound;
	public AudioClip trickSoundOne;
	public AudioClip trickSoundTwo;
	public AudioClip trickSoundThree;
	
	public int surfingStartFrame;
	public int surfingEndFrame;
	public int attackStartFrame;
	public int attackEndFrame;
	public int supermanStartFrame;
	public int supermanEndFrame;
	public int fallStartFrame;
	public int fallEndFrame;
}
