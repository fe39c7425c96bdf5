/*
 * Flies a launched board sprite ballistically, adding gravity to its velocity each frame, while
 * both animators loop from startFrame up to endFrame minus one at animDelta frames per second.
 */
using UnityEngine;

public class BoardLaunchAnimation : MonoBehaviour {
	public Vector3 launchVector;
	public Vector3 gravityVector;
	public tk2dSpriteAnimator animator;
	public tk2dSpriteAnimator underAnimator;
	
	public float animDelta;
	
	public float anim;
	
	public int startFrame;
	public int endFrame;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		anim += animDelta * Time.deltaTime;
		
		int animFrames = endFrame - startFrame;
		int animFrame = Mathf.FloorToInt(anim) % animFrames;
		// C# % keeps the sign of anim, so a negative animDelta needs this wrap: -1 % 4 = -1
		// becomes 3.
		if (animFrame < 0)
		{
			animFrame += animFrames;
		}
		animFrame += startFrame;
		animator.SetFrame(animFrame);
		underAnimator.SetFrame(animFrame);
		transform.position += launchVector * Time.deltaTime;
		launchVector += gravityVector * Time.deltaTime;
	}
}
