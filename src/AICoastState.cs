/*
 * Steers the AI surfer back toward a randomly drawn height for a random number of seconds, then
 * switches it to building speed.
 */
using System;
using Prime31.StateKit;
using UnityEngine;


internal class AICoastState : SKState<AISurferController>
{
    float startTime;
    float waitTime;
    float targetYpos;

    public override void begin()
    {
        startTime = Time.time;
        waitTime = UnityEngine.Random.Range(_context.coastMinTime, _context.coastMaxTime);
        targetYpos = UnityEngine.Random.Range(_context.yPosMin, _context.yPosMax);
    }
    
    public override void update( float deltaTime )
    {
        // Steering controls
        var ctx = _context;
        float driftAmount = ctx.transform.position.y - targetYpos;
        // The height error over coastSteerFactor is clamped to [-1, 1] and scaled by -0.2, so the
        // target stays within ±0.2 radians and points back toward targetYpos; 100 units above with
        // factor 200 gives -0.1.
        ctx.targetAngle = Mathf.Max(-1, Mathf.Min(1, driftAmount / _context.coastSteerFactor)) * -0.2f;

        // Check for transition
        if (Time.time - startTime > waitTime)
        {
            _machine.changeState<AIBuildSpeedState>();

            // A quarter of the time the machine goes straight back to coasting instead of building
            // speed.
            if (UnityEngine.Random.value < 0.25f) {
                _machine.changeState< AICoastState >();
            }
        }
    }
}
