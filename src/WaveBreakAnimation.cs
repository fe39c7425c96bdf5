/*
 * Jitters this object around its starting local position with two sine waves. Their speeds, phases
 * and sizes are drawn at random once in Start, so copies do not move in step.
 */
using UnityEngine;

public class WaveBreakAnimation : MonoBehaviour {
    
    private float randOne;
    private float randTwo;
    private float randThree;
    private float randFour;
    private Vector3 startPosition;

	// Use this for initialization
	void Start () {
        startPosition = transform.localPosition;
        randOne = Random.value;
        randTwo = Random.value;
        randThree = Random.value;
        randFour = Random.value;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // x swings by 1 to 3 units at 10 to 15 rad/s; y swings by 3 to 8 units at 10 to 15 rad/s.
        transform.localPosition = startPosition + new Vector3( Mathf.Sin( Time.time * ( 15.0f - randFour * 5.0f ) + randOne * 100.0f ) * ( 1.0f + randThree * 2.0f ),
            Mathf.Sin( Time.time * ( 10.0f + (randThree * 5.0f ) ) + randTwo * 100.0f ) * ( 3.0f + randFour * 5.0f ), 0.0f );
    }
}
