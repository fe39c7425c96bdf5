/*
 * Holds the tuning ranges for an AI surfer and runs its state machine, which starts in coasting
 * with build-speed and jump states added. Each frame the current state writes targetAngle in
 * radians, then Update turns the surfer's angle toward it by at most TurnSpeed per second.
 */
using UnityEngine;
using System;
using Prime31.StateKit;


public class AISurferController : MonoBehaviour
{

    public SurferController surfer;
    public float idleY;
    public float targetAngle;
    public SKStateMachine<AISurferController> stateMachine;
    public float yPosMin = 0;
    public float yPosMax = 0;

    public float launchAngleMin = 0;
    public float launchAngleMax = 0;
    public float trickPercentage = 0;
    public float jumpSpeedThresholdMin = 600;
    public float jumpSpeedThresholdMax = 700;

    public float coastMinTime = 2.0f;
    public float coastMaxTime = 6.0f;

    public float coastSteerFactor = 200; // Units before the max-turn distance

    public float buildSpeedFrequencyMin = 3f;
    public float buildSpeedFrequencyMax = 6f;

    public float buildSpeedMagnitudeMin = 0.9424779f;
    public float buildSpeedMagnitudeMax = 1.8849558f;

    // Use this for initialization
    void Start ()
    {
        stateMachine = new SKStateMachine<AISurferController>(this, new AICoastState()); 
        stateMachine.addState(new AIBuildSpeedState());
        stateMachine.addState(new AIJumpState());

        targetAngle = surfer.angle;
    }
    
    // Update is called once per frame
    void Update()
    {
        stateMachine.update(Time.deltaTime);
        // MoveTowardsAngle works in degrees and takes the shorter way round, so both angles and
        // the step are converted from radians and the result back; it runs after the state update
        // so it uses this frame's target.
        surfer.angle = Mathf.MoveTowardsAngle(surfer.angle * Mathf.Rad2Deg, targetAngle * Mathf.Rad2Deg, surfer.TurnSpeed * Time.deltaTime * Mathf.Rad2Deg) * Mathf.Deg2Rad;

        // Draw target
        Debug.DrawLine(transform.position, transform.position + new Vector3(Mathf.Cos(targetAngle) * 100, Mathf.Sin(targetAngle) * 100, 0), Color.magenta);
    }
}
