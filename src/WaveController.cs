/*
 * Moves the wave-break transform to the right at a rising speed: a growth rate raises the
 * acceleration, and the acceleration raises the speed up to waveBreakMaxSpeed. Each frame the
 * position is clamped between cameraCatchupDistance behind the camera and one
 * nativeResolutionWidth ahead of it. The two Y values are used here only for the editor lines.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
    public tk2dCamera camera2D;

    public float waveBreakY;
    public float waveBottomY;

    public Transform waveBreak;

    public float waveBreakPosX;


    public float megaVertY = 1000.0f;
    public float crazyDistanceX = 1000.0f;

    public float waveBreakSpeed = 10.0f;
    public float waveBreakSpeedDelta = 10.0f;
    public float waveBreakSpeedDeltaDelta = 1.0f;
    public float waveBreakMaxSpeed = 10000.0f;

    public float cameraCatchupDistance = 1000.0f;

    private void Start()
    {

        waveBreakPosX = waveBreak.transform.position.x;
    }

    private void Update()
    {
        // With the defaults, the acceleration grows by 1 per second, so speed is about 10 + 10t +
        // t²/2; after 1 s that is about 20.5.
        waveBreakSpeedDelta += waveBreakSpeedDeltaDelta * Time.deltaTime;

        waveBreakSpeed += waveBreakSpeedDelta * Time.deltaTime;
        waveBreakSpeed = Mathf.Min( waveBreakSpeed, waveBreakMaxSpeed );

        waveBreakPosX += waveBreakSpeed * Time.deltaTime;
        // The lower clamp drags the break along when the camera pulls ahead, and the upper clamp
        // stops it running past the screen. Speed keeps growing while the position is clamped.
        waveBreakPosX = Mathf.Max( waveBreakPosX, camera2D.transform.position.x - cameraCatchupDistance );
        waveBreakPosX = Mathf.Min( waveBreakPosX, camera2D.transform.position.x + camera2D.nativeResolutionWidth );

        waveBreak.transform.position = new Vector3( waveBreakPosX, waveBreak.transform.position.y, waveBreak.transform.position.z );

        // Draws a vertical marker at the break, visible only in the scene view.
        Debug.DrawLine( new Vector3( waveBreakPosX, -1000.0f, 0.0f ), new Vector3( waveBreakPosX, 1000.0f, 0.0f ), Color.red );
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine( new Vector3( -100000.0f, waveBreakY, 0.0f), new Vector3( 100000.0f, waveBreakY, 0.0f ) );

        Gizmos.color = Color.red;
        Gizmos.DrawLine( new Vector3( -100000.0f, waveBottomY, 0.0f ), new Vector3( 100000.0f, waveBottomY, 0.0f ) );
    }
}
