/*
 * Moves and animates one hand in the rock-paper-scissors game. Extend and Withdraw tween the hand
 * between two marker positions. Shake rocks it once by a random tilt and then sets the frame for
 * the thrown shape.
 */
using UnityEngine;
using System.Collections;

public class RPSHandController : MonoBehaviour
{
	public Transform handTransform;
	public Transform extendedTransform;
	public Transform withdrawnTransform;

	public tk2dSprite sprite;

	public bool isExtended;

	private float upShakeRot;

	public float rotScaler = 1f;
	public float shakeRotMin = -12f;
	public float shakeRotMax = -8f;

    void Start()
    {
    
    }

    void Update()
    {
    
    }

	public void Reset()
	{
		sprite.SetSprite("hand0000");
	}

	public void Extend(float time = 1f)
	{
		Go.to(handTransform, time, new GoTweenConfig().position(extendedTransform.position).setEaseType(GoEaseType.SineOut));
	}

	public void Withdraw(float time = 1f)
	{
		Go.to(handTransform, time, new GoTweenConfig().position(withdrawnTransform.position).setEaseType(GoEaseType.SineOut));
	}

	public void Shake(RPSThrow revealThrow, float duration)
	{

		upShakeRot = Random.Range(shakeRotMin, shakeRotMax);

		StartCoroutine(ShakeSequence(revealThrow, duration));
	}

	/// <summary>
	/// Spends 60% of the duration easing to the random tilt scaled by rotScaler and 40% swinging
	/// back to 5 degrees. For example, a 0.4 s shake tilts for 0.24 s and returns for 0.16 s.
	/// </summary>
	IEnumerator ShakeSequence(RPSThrow revealThrow, float duration)
	{
		//eject hand
		Go.to(handTransform, 0.6f * duration, new GoTweenConfig().localRotation(new Vector3(0f,0f,upShakeRot * rotScaler)).setEaseType(GoEaseType.SineIn));
		yield return new WaitForSeconds(0.6f * duration);

		Go.to(handTransform, 0.4f * duration, new GoTweenConfig().localRotation(new Vector3(0f,0f,5f * rotScaler)).setEaseType(GoEaseType.SineOut));
		yield return new WaitForSeconds(0.4f * duration);

		//assign correct frame
		if (revealThrow != RPSThrow.None)
		{
			if (revealThrow == RPSThrow.Paper)
			{
				sprite.SetSprite("hand0001");
			}
			else if (revealThrow == RPSThrow.Scissors)
			{
				sprite.SetSprite("hand0002");
			}
		}

	}

	[ContextMenu("Test Shake")]
	void TestShake()
	{
		Reset();
		Shake(RPSThrow.None, 1f);
	}

	[ContextMenu("Test Paper")]
	void TestPaper()
	{
		Reset();
		Shake(RPSThrow.Paper, 1f);
	}

	[ContextMenu("Test Rock")]
	void TestRock()
	{
		Reset();
		Shake(RPSThrow.Rock, 1f);
	}

	[ContextMenu("Test Scissors")]
	void TestScissors()
	{
		Reset();
		Shake(RPSThrow.Scissors, 1f);
	}
}
