/*
 * Tiles two background pieces under the camera. The camera's x is split into slots of
 * backgroundWidth, and whenever the slot changes, piece one moves to that slot's start and piece
 * two to the next slot's start.
 */
using UnityEngine;

public class WaveRepeater : MonoBehaviour
{
    public tk2dCamera camera2D;
    public Transform waveBackgroundOne;
    public Transform waveBackgroundTwo;

    public float backgroundWidth = 2000.0f;

    private int currentBackgroundSnapPoint;

    private void Start()
    {
        // MinValue makes the first Update always place the pieces. With a camera x of 4500 and a
        // width of 2000 the slot is 2, so the pieces go to 4000 and 6000; an x of -100 floors to
        // slot -1.
        currentBackgroundSnapPoint = int.MinValue;
    }

	private void Update()
    {
        int snapPoint = Mathf.FloorToInt( camera2D.transform.position.x / backgroundWidth );

        if( snapPoint != currentBackgroundSnapPoint )
        {
            currentBackgroundSnapPoint = snapPoint;
            waveBackgroundOne.transform.SetWorldX( snapPoint * backgroundWidth );
            waveBackgroundTwo.transform.SetWorldX( (snapPoint+1) * backgroundWidth );
        }
	}
}
