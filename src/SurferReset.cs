/*
 * Wraps this object horizontally between two edge markers, keeping its y and z. Passing one edge
 * moves it back in from the other, offset inward by a random amount. Either check can be switched
 * off.
 */
using UnityEngine;

public class SurferReset : MonoBehaviour {

    public Transform rightEdge;
    public Transform leftEdge;
    public  bool    checkRight = true;
    public  bool    checkLeft  = true;

    public  float   minOffset = 1.0f;
    public  float   maxOffset = 1.0f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        if( checkRight )
        {
            if( transform.position.x > rightEdge.position.x )
            {
                // With the default min and max offsets of 1, the offset is exactly 1; a left edge
                // at -500 places the object at x = -499.
                transform.position = new Vector3( leftEdge.position.x + Random.Range( minOffset, maxOffset ),
                  transform.position.y,
                  transform.position.z );
            }
        }

        if( checkLeft )
        {
            if( transform.position.x < leftEdge.position.x )
            {
                transform.position = new Vector3( rightEdge.position.x - Random.Range( minOffset, maxOffset ),
                  transform.position.y,
                  transform.position.z );
            }
        }
    }
}
