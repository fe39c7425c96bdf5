/*
 * Drives an AI surfer weaving to gain speed: entry draws a random phase, jump speed threshold and
 * sine frequency and magnitude from the controller's ranges, and each update steers along that
 * sine until surf speed passes the threshold.
 */
using System;
using Prime31.StateKit;
using UnityEngine;


internal class AIBuildSpeedState : SKState<AISurferController>
{
    public float randOffset;
    public float randOffset2;
    public float speedThreshold;

    // Oscillation variables
    float frequency;
    float magnitude;

   
    public override void begin()
    {
        // Multiplied by 100 in the sine, this gives each entry a phase shift of up to 100 radians,
        // so surfers starting together don't weave in step.
        randOffset = UnityEngine.Random.value;
        randOffset2 = UnityEngine.Random.value;

        speedThreshold = UnityEngine.Random.Range(_context.jumpSpeedThresholdMin, _context.jumpSpeedThresholdMax);

        // Init steering oscillation
        frequency = UnityEngine.Random.Range(_context.buildSpeedFrequencyMin, _context.buildSpeedFrequencyMax);
        magnitude = UnityEngine.Random.Range(_context.buildSpeedMagnitudeMin, _context.buildSpeedMagnitudeMax);
    }

    public override void update(float deltaTime)
    {
        var ctx = _context;

        // Steering oscillation
        ctx.targetAngle = Mathf.Sin(Time.time * frequency + randOffset * 100) * magnitude;

        // Check for transition
        if (ctx.surfer.surfSpeed > speedThreshold)
        {
            _machine.changeState<AIJumpState>();
        }
    }
}
