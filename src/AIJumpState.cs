/*
 * Carries the AI surfer through a jump: entry picks a regular jump or, with probability
 * trickPercentage, a left or right spin at even odds. Updates then steer at a random launch angle
 * until the surfer is airborne, steer by jump type until the launch vector points downward, then
 * follow the launch vector, returning to coasting once the surfer is no longer in the air.
 */
using System;
using Prime31.StateKit;
using UnityEngine;

class AIJumpState : SKState<AISurferController>
{
    private bool hasJumped;
    private bool hitApex;
    
    enum JumpType
    {
        SpinLeft,
        SpinRight,
        Regular
    };
    JumpType jumpType;
    
    public override void begin()
    {
        hitApex = false;
        hasJumped = false;
        
        // Determine jumptype
        if (UnityEngine.Random.value > _context.trickPercentage)
        {
            jumpType = JumpType.Regular;
        } else if (UnityEngine.Random.value <= 0.5f)
        {
            jumpType = JumpType.SpinLeft;
        } else
        {
            jumpType = JumpType.SpinRight;
        }
    }
    
    public override void update( float deltaTime )
    {
        var ctx = _context;
        
        if (!hasJumped)
        {
            // Launch flicks upwards
            ctx.targetAngle = UnityEngine.Random.Range(ctx.launchAngleMin, ctx.launchAngleMax);
            // The launch angle is redrawn every frame until the surfer leaves the wave, so the aim
            // jitters within the launch range.
            if (ctx.surfer.inAir)
            {
                hasJumped = true;
            }
        }
        else
        {   
            if (!hitApex)
            {
                switch (jumpType)
                {
                case JumpType.SpinLeft:
                    // Offsetting the current angle by 0.5 radians every frame keeps the target
                    // ahead of the board, so it keeps rotating while rising.
                    ctx.targetAngle = ctx.surfer.angle - 0.5f;
                    break;
                case JumpType.SpinRight:
                    ctx.targetAngle = ctx.surfer.angle + 0.5f;
                    break;
                default:
                case JumpType.Regular:
                    ctx.targetAngle = Mathf.Atan2(ctx.surfer.launchVector.y, ctx.surfer.launchVector.x);
                    break;
                }
                
                // A negative y component marks the apex; from then on every jump type aims along
                // the direction of travel, which Atan2 gives in radians.
                if (ctx.surfer.launchVector.y < 0)
                {
                    hitApex = true;
                }
            }
            else
            {
                ctx.targetAngle = Mathf.Atan2(ctx.surfer.launchVector.y, ctx.surfer.launchVector.x);
            }

            // Check for transition
            if (!_context.surfer.inAir)
            {
                _machine.changeState<AICoastState>();
            }
        }
    }
}
