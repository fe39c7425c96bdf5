/*
 * Builds the on-screen trick readout. Points go into a running total, shown with an optional
 * multiplier, and trick names are joined with " + " into one line. A combo runs from StartTrick to
 * EndTrick, and EndTrick arms a 2.5 second timer after which Update clears the display. The
 * scoring entry points do nothing while activated is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrickUIController : MonoBehaviour {
    
    public tk2dTextMesh scoreText;
    public tk2dTextMesh trickText;

    private int     totalPoints;
    private int     countupPoints;

    private List<string>    trickStrings = new List<string>();
    private bool            lastSpinWasFrontside = false;

    // To make "radar spins" easier
    private int lastSpinIndex = -1;

    /// <summary>
    /// Prefix for the current spin entry; a new word is picked only when a new spin entry starts.
    /// </summary>
    private string radSpinWord = string.Empty;

    /// <summary>
    /// Seconds left until the display is cleared; zero or below means no clear is pending.
    /// </summary>
    private float killTime = 0.0f;

    private float multiplier = 1.0f;

    private bool trickActive = false;

    public bool activated = true;

	// Use this for initialization
	void Start ()
    {
        Clear();
	}
	
	// Update is called once per frame
	void Update () {

        if( killTime > 0.0f )
        {
            killTime -= Time.deltaTime;
            if( killTime <= 0.0f )
            {
                Clear();
            }
        }
	}


    public void Clear()
    {
        trickActive = false;
        killTime = 0.0f;

        totalPoints = 0;
        multiplier = 1.0f;
        countupPoints = 0;

        if( trickText != null )
        {
            trickText.text = string.Empty;
        }

        trickStrings.Clear();

        lastSpinWasFrontside = false;
        lastSpinIndex = -1;

        UpdateText();
        UpdatePoints();
    }

    public void StartTrick()
    {
        if( !activated )
            return;

        Clear();
        trickActive = true;
    }

    public void EndTrick()
    {
        if( !activated )
            return;

        killTime = 2.5f;
        trickActive = false;
    }

    public void BeginCountup()
    {
        countupPoints = 0;
    }

    public void UpdateCountup( int countupPoints )
    {
        if( !activated )
            return;

        this.countupPoints = countupPoints;

        UpdatePoints();
    }

    /// <summary>
    /// Outside a combo this opens one, adds the points and text, then ends it at once, so a lone
    /// scoring event still shows and then fades after 2.5 seconds. Inside a combo it only adds.
    /// </summary>
    public void AddPoints( int points, string description )
    {
        if( !activated )
            return;

        bool wasActive = trickActive;

        if ( !trickActive )
            StartTrick();

        totalPoints += points;
        UpdatePoints();

        AddText( description );

        if( !wasActive )
            EndTrick();
    }

    public void AddSpinPoints( int points, string description, bool frontside = true )
    {
        if( !activated )
            return;

        // A new entry starts when the spin direction changes or no spin has been recorded since
        // the last Clear. Otherwise the last spin entry is overwritten in place, so repeated
        // updates to one spin replace its text instead of adding more.
        if( frontside != lastSpinWasFrontside || lastSpinIndex < 0 )
        {
            radSpinWord = SurferController.GetAwesomeWord();

            trickStrings.Add( string.Empty );
            lastSpinIndex = trickStrings.Count - 1;
        }

        if( lastSpinIndex >= 0 )
        {
            trickStrings[ lastSpinIndex ] = radSpinWord + " " + description;
        }

        lastSpinWasFrontside = frontside;

        totalPoints += points;
        UpdatePoints();

        UpdateText();
    }

    public void AddMultiplier( float multiplier, string description )
    {
        if( !activated )
            return;

        this.multiplier += multiplier;

        UpdatePoints();

        AddText( description );
    }

    public void UpdatePoints()
    {
        if( totalPoints > 0 )
        {
            // countupPoints is added only for display and is never accumulated into totalPoints.
            scoreText.text = ( ( totalPoints + countupPoints ) ).ToString();

            if( this.multiplier != 1.0f )
            {
                // The multiplier starts at 1.0 and grows by addition. A whole value prints without
                // decimals, so 2.0 shows "x 2", while 1.5 shows "x 1.5".
                if( Mathf.Approximately( Mathf.Round( multiplier ), multiplier ) )
                    scoreText.text += " x " + Mathf.Round( multiplier ).ToString();
                else
                    scoreText.text += " x " + multiplier.ToString( "0.0" );
            }
        }
        else
        {
            scoreText.text = string.Empty;
        }
    }

    public void AddText( string txt )
    {
        trickStrings.Add( txt );

        UpdateText();
    }

    public void UpdateText()
    {
        if( trickText != null )
        {
            trickText.text = string.Join( " + ", trickStrings.ToArray() ).ToUpper();
        }
    }
}
