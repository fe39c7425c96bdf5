/*
 * Plays scripted thumb demonstrations in story mode, driving the player's surfer through the same
 * left and right input flags a press sets. Start records each thumb sprite's rest position and
 * slides the thumb away by its offset. Each sequence slides thumbs back in, presses and releases
 * them through PressSequence, and slides them out again. DueTutorialSequences plays each sequence
 * only while its GameModel flag is unset, sets that flag first, and waits for one sequence to
 * finish before checking the next.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

    /// <summary>
    /// Sprite names for the resting and pressed looks of the thumb sprites.
    /// </summary>
    private static string NORMAL_SPRITE = "thumb";
    private static string PRESS_SPRITE = "thumb_press";

    private static string NORMAL_SPRITE_FINGER = "thumb_middle";
    private static string PRESS_SPRITE_FINGER = "thumb_middle_press";

    public tk2dSprite leftThumb;
    public tk2dSprite rightThumb;
    public tk2dSprite leftFingerThumb;

    /// <summary>
    /// Offsets that hide each thumb. Start applies them with Translate, and the sequences hide a
    /// thumb again by tweening to its rest position plus the same offset.
    /// </summary>
    public Vector3 slideDeltaFinger;
    public Vector3 slideDelta;
    public Vector3 slideDeltaRight;

    private Vector3 leftOriginalPos;
    private Vector3 rightOriginalPos;
    private Vector3 leftFingerOriginalPos;

    public PlayerSurfer surferToControl;
    public SurferController surferToPush;
    public float amountToPush = 300.0f;

    private void Start()
    {
        // Captured before the offsets are applied, so these are the on-screen positions the thumbs
        // slide in to.
        leftOriginalPos = leftThumb.transform.localPosition;
        rightOriginalPos = rightThumb.transform.localPosition;
        leftFingerOriginalPos = leftFingerThumb.transform.localPosition;

        leftThumb.transform.Translate( slideDelta );
        rightThumb.transform.Translate( slideDeltaRight );
        leftFingerThumb.transform.Translate( slideDeltaFinger );

        StartCoroutine( DueTutorialSequences() );
    }

    /// <summary>
    /// In a story race each sequence plays once: the first race, the first that knows the trick and
    /// the first with the wrench.
    /// </summary>
    private IEnumerator DueTutorialSequences()
    {
        GameModel model = GameModel.GetInstance();
        if( model.gameplayMode != SurfMode.Story )
            yield break;

        // A player who qualifies for several sequences gets them back to back in this order: first
        // race, trick, wrench.
        if( !model.hasDoneTutorial.Get() )
        {
            model.hasDoneTutorial.Set( true );
            yield return StartCoroutine( FirstTutorialSequence() );
        }
        if( model.KnowsTrick && !model.hasDoneTrickTutorial.Get() )
        {
            model.hasDoneTrickTutorial.Set( true );
            yield return StartCoroutine( TrickTutorialSequence() );
        }
        if( model.HasWrench && !model.hasDoneWrenchTutorial.Get() )
        {
            model.hasDoneWrenchTutorial.Set( true );
            yield return StartCoroutine( WrenchTutorialSequence() );
        }
    }

    public IEnumerator FirstTutorialSequence()
    {
        // Returns when the player already owns a board, hat or wrench; the caller has already set
        // hasDoneTutorial by then.
        if( GameModel.GetInstance().HasBoard || 
            GameModel.GetInstance().HasHat || 
            GameModel.GetInstance().HasWrench )
            yield break;

        // Hack: stop the player from doing tricks
        surferToControl.surfer.trickController.activated = false;

        // Push the enemy in front of us so we have people to catch
        if ( surferToPush != null )
        {
            surferToPush.transform.Translate( amountToPush, 0, 0 );
            // This speed increase is not undone anywhere in this sequence.
            surferToPush.surfSpeed += 50.0f;
        }

        // Both thumbs slide in over 0.8 s; the 1.3 s wait covers that plus a pause before the
        // first press.
        AnimateThumb( leftThumb, leftOriginalPos, 0.8f );
        AnimateThumb( rightThumb, rightOriginalPos, 0.8f );
        yield return new WaitForSeconds( 1.3f );

        // Each press here is awaited, so they run one at a time: right 0.3 s, left 0.7 s, right
        // 1.9 s, left 0.3 s, with pauses between.
        yield return StartCoroutine( PressSequence( false, 0.3f ) );

        yield return new WaitForSeconds( 0.2f );

        yield return StartCoroutine( PressSequence( true, 0.7f ) );

        yield return new WaitForSeconds( 0.9f );

        yield return StartCoroutine( PressSequence( false, 1.9f ) );

        yield return new WaitForSeconds( 0.7f );

        yield return StartCoroutine( PressSequence( true, 0.3f ) );

        // HACK: This makes it so radar spin tutorial happens afterwards
        surferToControl.surfer.angle = surferToControl.surfer.angle % ( Mathf.PI * 2.0f );
        // The modulo above strips whole turns but keeps the sign, and a result below -π is lifted
        // by 2π. For example, 7 becomes about 0.72 and -4 becomes about 2.28. The tween to zero
        // then has no extra turns to unwind.
        if( surferToControl.surfer.angle < -Mathf.PI )
            surferToControl.surfer.angle += Mathf.PI * 2.0f;

        // Tweens the surfer's angle to 0 over 0.5 s, which the following wait matches.
        Go.to( surferToControl.surfer, 0.5f, new GoTweenConfig()
                .floatProp( "angle", 0.0f ) );
        yield return new WaitForSeconds( 0.5f );

        AnimateThumb( leftThumb, leftOriginalPos + slideDelta, 0.5f );
        AnimateThumb( rightThumb, rightOriginalPos + slideDeltaRight, 0.5f );
        yield return new WaitForSeconds( 0.5f );

        surferToControl.surfer.trickController.activated = true;
    }
    
    /// <summary>
    /// Leaves trick activation unchanged. The left and right presses are started without waiting,
    /// so they overlap, and each wrench swing is triggered directly on the surfer in step with
    /// them. Every wait is longer than its hold, so both thumbs are released before the next pair.
    /// </summary>
    public IEnumerator WrenchTutorialSequence()
    {
        AnimateThumb( leftThumb, leftOriginalPos, 0.8f );
        AnimateThumb( rightThumb, rightOriginalPos, 0.8f );
        yield return new WaitForSeconds( 1.2f );

        StartCoroutine( PressSequence( false, 0.4f ) );
        StartCoroutine( PressSequence( true, 0.4f ) );
        surferToControl.surfer.SwingWrench();
        yield return new WaitForSeconds( 1.0f );

        StartCoroutine( PressSequence( false, 0.2f ) );
        StartCoroutine( PressSequence( true, 0.2f ) );
        surferToControl.surfer.SwingWrench();
        yield return new WaitForSeconds( 0.4f );

        StartCoroutine( PressSequence( false, 0.2f ) );
        StartCoroutine( PressSequence( true, 0.2f ) );
        surferToControl.surfer.SwingWrench();
        yield return new WaitForSeconds( 0.8f );

        AnimateThumb( leftThumb, leftOriginalPos + slideDelta, 0.5f );
        AnimateThumb( rightThumb, rightOriginalPos + slideDeltaRight, 0.5f );
        yield return new WaitForSeconds( 0.5f );
    }

    public IEnumerator TrickTutorialSequence()
    {
        // Hack: stop the player from doing tricks
        surferToControl.surfer.trickController.activated = false;

        // Push the enemy in front of us so we have people to catch
        if( surferToPush != null )
        {
            surferToPush.transform.Translate( amountToPush, 0, 0 );
            surferToPush.surfSpeed += 50.0f;
        }

        AnimateThumb( leftThumb, leftOriginalPos, 0.8f );
        AnimateThumb( rightThumb, rightOriginalPos, 0.8f );
        yield return new WaitForSeconds( 1.3f );

        yield return StartCoroutine( PressSequence( false, 0.3f ) );

        yield return new WaitForSeconds( 0.2f );

        yield return StartCoroutine( PressSequence( true, 0.7f ) );

        // Speed up the surf!
        Go.to( surferToControl, 0.4f, new GoTweenConfig()
                .floatProp( "SurfSpeed", surferToControl.surfer.surfSpeed + 300.0f )
                .setEaseType(GoEaseType.SineIn) );

        // Move the left thumb over to the middle finger
        AnimateThumb( leftThumb, leftOriginalPos + slideDelta, 0.5f );
        // Only the left thumb slides away; the right thumb stays for the later press. The 0.8 s
        // wait covers the 0.5 s slide and the 0.4 s speed tween.
        yield return new WaitForSeconds( 0.8f );

        AnimateThumb( leftFingerThumb, leftFingerOriginalPos, 0.5f );
        yield return new WaitForSeconds( 0.6f );

        // Press the middle finger, the player should start spinning
        leftFingerThumb.SetSprite( PRESS_SPRITE_FINGER );
        surferToControl.surfer.BeginTrick();
        yield return new WaitForSeconds( 0.6f );

        // Finally, let go of the middle finger
        yield return StartCoroutine( PressSequence( false, 0.9f ) );
        // The finger is released only after the 0.9 s right press ends, so the trick is held for
        // about 1.5 s (0.6 + 0.9).
        leftFingerThumb.SetSprite( NORMAL_SPRITE_FINGER );
        surferToControl.surfer.EndTrick();
        yield return new WaitForSeconds( 0.2f );

        // Slow down the surf now that we are done
        yield return new WaitForSeconds( 0.5f );
        // Subtracts 300 from the surfer's speed at this moment. This restores the earlier value
        // only if nothing else changed the speed in between.
        Go.to( surferToControl, 0.4f, new GoTweenConfig()
                .floatProp("SurfSpeed", surferToControl.surfer.surfSpeed - 300.0f )
                .setEaseType(GoEaseType.SineIn) );

        // HACK: This makes it so radar spin tutorial happens afterwards
        surferToControl.surfer.angle = surferToControl.surfer.angle % ( Mathf.PI * 2.0f );
        if( surferToControl.surfer.angle < -Mathf.PI )
            surferToControl.surfer.angle += Mathf.PI * 2.0f;

        Go.to( surferToControl.surfer, 0.5f, new GoTweenConfig()
                .floatProp( "angle", 0.0f ) );

        // Reset GUI
        AnimateThumb( leftFingerThumb, leftFingerOriginalPos + slideDeltaFinger, 0.5f );
        // The left main thumb was already hidden, so only the finger thumb and the right thumb are
        // moved out here.
        AnimateThumb( rightThumb, rightOriginalPos + slideDeltaRight, 0.5f );
        yield return new WaitForSeconds( 0.5f );

        surferToControl.surfer.trickController.activated = true;
    }

    /// <summary>
    /// isLeft false means the right side. Sets the pressed sprite and the surfer's matching down
    /// flag for holdDuration seconds, then clears both.
    /// </summary>
    private IEnumerator PressSequence( bool isLeft, float holdDuration )
    {
        if( isLeft )
        {
            SetThumbState( leftThumb, true );
            surferToControl.leftIsDown = true;
        }
        else
        {
            SetThumbState( rightThumb, true );
            surferToControl.rightIsDown = true;
        }

        yield return new WaitForSeconds( holdDuration );

        if( isLeft )
        {
            SetThumbState( leftThumb, false );
            surferToControl.leftIsDown = false;
        }
        else
        {
            SetThumbState( rightThumb, false );
            surferToControl.rightIsDown = false;
        }
    }

    /// <summary>
    /// Tweens local position, matching the localPosition values captured in Start.
    /// </summary>
    public void AnimateThumb( tk2dSprite thumb, Vector3 targetPos, float duration )
    {
        Go.to( thumb.transform, duration, new GoTweenConfig()
                .localPosition( targetPos ) );
    }

    public void SetThumbState( tk2dSprite sprite, bool isPressed )
    {
        sprite.SetSprite( isPressed ? PRESS_SPRITE : NORMAL_SPRITE );
    }
}
