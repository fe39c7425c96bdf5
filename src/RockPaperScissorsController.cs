/*
 * Runs a best-of series of rock-paper-scissors against a computer opponent. StartGame resets the
 * score and starts a coroutine that loops rounds. Each round it shows the buttons, waits for a
 * Choose method, and picks the opponent's throw. It plays three hand shakes, the last revealing
 * both throws, then scores the round and shows the result for a second. The series ends when
 * either side reaches a majority, and the hands withdraw.
 */
using UnityEngine;
using System.Collections;

public class RockPaperScissorsController : MonoBehaviour
{
	public GameObject choiceButtons;
	public AudioClip winSound;
	public AudioClip loseSound;

	public RPSHandController leftHand;
	public RPSHandController rightHand;

	public RPSThrow playerChoice;

	public tk2dTextMesh winText;
	public tk2dTextMesh playerNameText;
	public tk2dTextMesh playerWinsText;
	public tk2dTextMesh opponentNameText;
	public tk2dTextMesh opponentWinsText;
	public tk2dTextMesh seriesText;

	public bool riggedPlayerLoss;
	public bool riggedPlayerWin;

	public bool gameRunning;

	public int bestOfSeries = 3;

	public int wins;
	public int losses;
	
	public GameObject uiContainer;
	
	public Color winColor;
	public Color loseColor;

	public string playerName = "you";
	public string opponentName = "surf ace";

	public int flashFrames;
	private Color _flashColor = Color.white;

	/// <summary>
	/// Setting it also colors the text and stores a second shade at 80% of each component, alpha
	/// included, for flashing.
	/// </summary>
	public Color flashColor
	{
		get
		{
			return _flashColor;
		}
		set
		{
			_flashColor = value;
			winText.color = value;
			_flashColorTwo = _flashColor * 0.8f;
		}
	}

	private Color _flashColorTwo = Color.white;

	RPSThrow[] possibleThrows = new RPSThrow[]{RPSThrow.Paper, RPSThrow.Rock, RPSThrow.Scissors};

	void Awake()
	{
		uiContainer.SetActive(false);

		winText.text = string.Empty;
	}

	void Start()
	{
	
	}

	void Update()
	{
		// While a win or loss color is set, the text swaps shades every fourth frame.
		if (flashColor != Color.white)
		{
			Color startColor = _flashColor;
			Color flashColorTwo = _flashColorTwo;

			if (flashFrames%4 == 0)
			{
				if (winText.color == startColor)
				{
					winText.color = flashColorTwo;
				}
				else
				{
					winText.color = startColor;
				}
			}

			flashFrames++;
		}
	}

	public void StartGame(int series = 3)
	{
		choiceButtons.SetActive(false);
		uiContainer.SetActive(true);
		wins = 0;
		losses = 0;
		UpdateWins();

		gameRunning = true;

		bestOfSeries = series;
		seriesText.text = ("Best Of " + bestOfSeries).ToUpper();

		StartCoroutine(StartGameSequence());
	}

	IEnumerator StartGameSequence()
	{
		leftHand.Reset();
		rightHand.Reset();

		leftHand.Extend();
		rightHand.Extend();

		yield return new WaitForSeconds(1f);

		while (true)
		{
			leftHand.Reset();
			rightHand.Reset();

			playerChoice = RPSThrow.None;
			
			choiceButtons.SetActive(true);
			
			// ChooseRock, ChoosePaper or ChooseScissors ends this wait.
			while (playerChoice == RPSThrow.None)
			{
				yield return 0;
			}
			
			RPSThrow aiChoice = GetAIChoice();

			float throwOneTime = 0.4f;
			float throwTwoTime = 0.4f;
			float throwThreeTime = 0.25f;

			leftHand.Shake(RPSThrow.None, throwOneTime);
			rightHand.Shake(RPSThrow.None, throwOneTime);

			yield return new WaitForSeconds(throwOneTime);
			
			leftHand.Shake(RPSThrow.None, throwTwoTime);
			rightHand.Shake(RPSThrow.None, throwTwoTime);

			yield return new WaitForSeconds(throwTwoTime);

			// Only the third shake reveals a throw: the left hand is the player's, the right the
			// opponent's.
			leftHand.Shake(playerChoice, throwThreeTime);
			rightHand.Shake(aiChoice, throwThreeTime);

			yield return new WaitForSeconds(throwThreeTime);
			
			yield return new WaitForSeconds(0.4f);
			
			RPSResult result = CheckWin(playerChoice, aiChoice);
			if (result == RPSResult.PlayerWin)
			{
				SoundKit.instance.playSound(winSound);

				winText.text = "WIN!";
            	flashColor = winColor;
				wins++;
			}
			else if (result == RPSResult.PlayerLose)
			{
				SoundKit.instance.playSound(loseSound);

				winText.text = "LOSE";
            	flashColor = loseColor;
				losses++;
			}
			else
			{
				winText.text = "TIE";
				flashColor = Color.white;
			}

			UpdateWins();

			yield return new WaitForSeconds(1f);

			flashColor = Color.white;
			winText.text = string.Empty;
			
			if (GameIsOver())
			{
				break;
			}
		}
		
		//collapse
		leftHand.Withdraw(0.5f);
		rightHand.Withdraw(0.5f);

		yield return new WaitForSeconds(0.5f);

		gameRunning = false;
		
		uiContainer.SetActive(false);
	}

	void UpdateWins()
	{
		playerNameText.text = playerName.ToUpper();
		opponentNameText.text = opponentName.ToUpper();

		playerWinsText.text = wins.ToString();
		opponentWinsText.text = losses.ToString();
	}

	/// <summary>
	/// Majority of the series: best of 3 needs ceil(1.5)=2 wins or losses, and best of 5 needs 3.
	/// Ties count for neither side, so a series can run past bestOfSeries rounds.
	/// </summary>
	bool GameIsOver()
	{
		if (wins >= Mathf.CeilToInt(bestOfSeries * 0.5f))
		{
			return true;
		}

		if (losses >= Mathf.CeilToInt(bestOfSeries * 0.5f))
		{
			return true;
		}

		return false;
	}

	public bool DidPlayerWin()
	{
		if (wins >= Mathf.CeilToInt(bestOfSeries * 0.5f))
		{
			return true;
		}

		return false;
	}

	RPSThrow GetAIChoice()
	{
		bool loseGame = false;
		bool winGame = false;

		// Scores one more loss, then one more win, undoing each, to learn whether this round
		// decides the series. For example, best of 3 at 1-0 makes winGame true.
		losses++;
		if (GameIsOver())
			loseGame = true;
		losses--;

		wins++;
		if (GameIsOver())
			winGame = true;
		wins--;


		// With rigging, the opponent forces a tie 15% of the time, which replays the round.
		// Otherwise it beats the player or, in the second branch, loses to them. The loss rig is
		// tested first.
		if (riggedPlayerLoss && winGame)
		{
			if (Random.value < 0.15f)
			{
				return playerChoice;
			}
			else
			{
				return GetCounterThrow(playerChoice);
			}
		}
		else if (riggedPlayerWin && loseGame)
		{
			if (Random.value < 0.15f)
			{
				return playerChoice;
			}
			else
			{
				if (playerChoice == RPSThrow.Rock)
				{
					return RPSThrow.Scissors;
				}
				else if (playerChoice == RPSThrow.Scissors)
				{
					return RPSThrow.Paper;
				}
				else
				{
					return RPSThrow.Rock;
				}

			}
		}
		else
		{
			return possibleThrows[Random.Range(0, possibleThrows.Length)];
		}
	}

	/// <summary>
	/// Returns the throw that beats t; anything other than Rock or Paper gives Rock.
	/// </summary>
	private RPSThrow GetCounterThrow(RPSThrow t)
	{
		if (t == RPSThrow.Rock)
		{
			return RPSThrow.Paper;
		}
		else if (t == RPSThrow.Paper)
		{
			return RPSThrow.Scissors;
		}
		else
		{
			return RPSThrow.Rock;
		}
	}

	/// <summary>
	/// Scores throwOne as the player's. Rock against Paper gives Paper, the counter of Rock, so a
	/// loss. Pairs where neither counters the other, such as with None, also count as a loss.
	/// </summary>
	public RPSResult CheckWin(RPSThrow throwOne, RPSThrow throwTwo)
	{
		if (throwOne == throwTwo)
		{
			return RPSResult.Tie;
		}

		if (throwTwo == GetCounterThrow(throwOne))
		{
			return RPSResult.PlayerLose;
		}

		if (throwOne == GetCounterThrow(throwTwo))
		{
			return RPSResult.PlayerWin;
		}

		return RPSResult.PlayerLose;
	}

	/// <summary>
	/// Each Choose method also hides the buttons until the next round shows them.
	/// </summary>
	public void ChooseRock()
	{
		playerChoice = RPSThrow.Rock;
		choiceButtons.SetActive(false);
	}

	public void ChoosePaper()
	{
		playerChoice = RPSThrow.Paper;
		choiceButtons.SetActive(false);
	}

	public void ChooseScissors()
	{
		playerChoice = RPSThrow.Scissors;
		choiceButtons.SetActive(false);
	}

}
