/*
 * Shows a chain of dialog items in a box, revealing each message a word at a time. DialogSequence
 * walks the chain. For each item it runs the open action, has ShowSpeakerDialog start the text,
 * and waits until Update has revealed every word. It then waits for a key, a continue press or an
 * accept/decline button, and moves on. The Press methods set the shared flags the coroutine polls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogSystem : MonoBehaviour
{
	public float continueBobY = -5f;
	public float bobSpeed = 10f;
	public float timeBetweenChunks = 0.25f;

	public tk2dTextMesh body;
	public tk2dSprite continueArrow;
	public tk2dSprite faceSprite;

	public GameObject acceptButton;
	public GameObject declineButton;
	public GameObject container;

	public float flashSpeed = 1f;
	public float flashMagnitude = 0.1f;

	private float originalArrowY;

	private string fullBodyText;
	private int bodyProgress;
	private bool animateTextIn;
	private string[] bodyChunks;
	private float timeSinceLastChunk;
	public float chunkBoost;

	private bool choice;
	private bool hasResult;

	private bool hasAddedNameYet;

    void Start()
    {
		originalArrowY = continueArrow.transform.localPosition.y;
		container.SetActive(false);
		acceptButton.gameObject.SetActive(false);
		declineButton.gameObject.SetActive(false);
		continueArrow.gameObject.SetActive(false);
    }

	void Update()
	{
		if (animateTextIn)
		{
			timeSinceLastChunk += Time.deltaTime;

			// A key press reveals all words; the added time means the full text shows as soon as
			// any pending punctuation pause has passed.
			if (Input.anyKeyDown)
			{
				bodyProgress = bodyChunks.Length;
				timeSinceLastChunk += timeBetweenChunks;
			}

			// Each word waits timeBetweenChunks plus a pause set by the previous word. A word
			// ending in '.', '?', '!' or a line break, or followed by a new line, adds 0.7 s, e.g.
			// 0.95 s with defaults. A comma adds 0.5 s.
			if (timeSinceLastChunk >= timeBetweenChunks + chunkBoost)
			{
				
				timeSinceLastChunk = 0f;
				bodyProgress++;

				bodyProgress = Mathf.Min(bodyProgress, bodyChunks.Length);

				chunkBoost = 0f;

				if (bodyProgress - 1 >= 0 && bodyProgress - 1 < bodyChunks.Length)
				{
					string chunk = bodyChunks[bodyProgress - 1];
					string nextChunk = bodyProgress < bodyChunks.Length ? bodyChunks[bodyProgress] : null;
					if (chunk.Length > 0)
					{
						char lastChar = chunk[chunk.Length-1];
						if (lastChar == '.' || lastChar == '\n' || lastChar == '\r' || lastChar == '?' || lastChar == '!')
						{
							chunkBoost = 0.7f;
						}
						else if (lastChar == ',')
						{
							chunkBoost = 0.5f;
						}
					}

					if (nextChunk != null && nextChunk.Length > 0)
					{
						char firstChar = nextChunk[0];
						if (firstChar == '\n')
						{
							chunkBoost = 0.7f;
						}
					}
				}

				string newBodyText = "";
				for (int i=0; i<bodyProgress; i++)
				{
					newBodyText += bodyChunks[i] + " ";
				}
				body.text = newBodyText;

				if (bodyProgress >= bodyChunks.Length) 
				{
					animateTextIn = false;
				}
			}
		}

		if (continueArrow.gameObject.activeSelf)
		{
			Vector3 arrowPos = continueArrow.transform.localPosition;
			// FloorToInt(sin+1) is 0 while the sine is negative and 1 otherwise, so the arrow
			// snaps between two heights every half period of 2π/bobSpeed.
			arrowPos.y = originalArrowY + (Mathf.FloorToInt( Mathf.Sin(Time.time * bobSpeed) + 1f) * continueBobY);
			continueArrow.transform.localPosition = arrowPos;

		}
	}

	public IEnumerator DialogSequence(DialogItem dialog)
	{
		container.SetActive(true);

		while (dialog != null)
		{
			acceptButton.gameObject.SetActive(false);
			declineButton.gameObject.SetActive(false);
			continueArrow.gameObject.SetActive(false);

			// Cleared before the open action runs, so an action that calls PressContinue at once,
			// as TestCallback does, completes its item.
			hasResult = false;

			bool showDialog = true;
			if (dialog.openAction != null)
			{
				dialog.openAction();
			}
			//show dialog for item
			if (showDialog)
			{
				container.SetActive(true);
				ShowSpeakerDialog(dialog);
			}
			else
			{
				break; //stop dialog
			}

			//wait for text continue
			yield return 0;
			
			while (animateTextIn)
			{
				yield return 0;
			}

			// One more frame, so a key press that just finished the text isn't also read as the
			// continue press below.
			yield return 0;

			DialogItem oldDialog = dialog;

			if (dialog.hasChoice)
			{
				//show dialog buttons and wait for one to be chosen
				acceptButton.gameObject.SetActive(true);
				declineButton.gameObject.SetActive(true);

				while (!hasResult)
				{
					yield return 0;
				}

				// Accept follows nextItem and decline follows declineItem; a null link ends the
				// loop and hides the box.
				if (choice)
				{
					if (dialog.acceptAction != null)
						dialog.acceptAction();

					dialog = dialog.nextItem;
				}
				else
				{
					if (dialog.declineAction != null)
						dialog.declineAction();

					dialog = dialog.declineItem;
				}
			}
			else
			{
				if (dialog.waitForManualComplete)
				{
					while (!hasResult)
					{
						yield return 0;
					}
				}
				else
				{
					//show continue button
					continueArrow.gameObject.SetActive(true);

					while (!hasResult && !Input.anyKeyDown)
					{
						yield return 0;
					}
				}

				dialog = dialog.nextItem;
			}

			if (oldDialog.closeAction != null)
			{
				oldDialog.closeAction();
			}

			body.text = string.Empty;

			acceptButton.gameObject.SetActive(false);
			declineButton.gameObject.SetActive(false);
			continueArrow.gameObject.SetActive(false);
		}

		container.SetActive(false);

	}

	public void PressContinue()
	{
		hasResult = true;
	}

	public void PressAccept()
	{
		hasResult = true;
		choice = true;
	}

	public void PressDecline()
	{
		hasResult = true;
		choice = false;
	}

	/// <summary>
	/// The speaker's face is used when the sprite collection has it, and a custom icon overrides
	/// it; with neither, the face is hidden. A space is put before each newline before splitting on
	/// spaces, so line breaks start their own chunk.
	/// </summary>
	public void ShowSpeakerDialog(DialogItem item)
	{
		string spriteName = null;

		if (item.speaker.GetFaceSpriteName() != null && faceSprite.Collection.ContainsSprite(item.speaker.GetFaceSpriteName()))
		{
			spriteName = item.speaker.GetFaceSpriteName();
		}

		if (item.customIcon != null)
		{
			spriteName = item.customIcon;
		}

		if (spriteName != null)
		{
			faceSprite.gameObject.SetActive(true);
			faceSprite.SetSprite(spriteName);
		}
		else
		{
			faceSprite.gameObject.SetActive(false);
		}

		fullBodyText = item.message ?? string.Empty;
		fullBodyText = fullBodyText.Replace("\n", " \n");
		bodyChunks = fullBodyText.Split(new char[] {' '});

		// Larger than any chunk delay, so the first word appears on the next Update.
		timeSinceLastChunk = 10f;
		bodyProgress = 0;

		// The speaker's name is added only once in this component's lifetime; the flag is never
		// cleared here.
		if (!hasAddedNameYet && item.speaker != SurferID.None)
		{
			hasAddedNameYet = true;
			bodyChunks[0] = item.speaker.GetSurferName() + ":\n" + bodyChunks[0];
		}

		body.text = string.Empty;

		animateTextIn = true;
	}


	[ContextMenu("Test Dialog")]
	void TestDialog()
	{
		DialogItem itemOne = DialogItem.Create("testing message one two three.", "gert slugger", false);
		DialogItem itemTwo = DialogItem.Create("Do you want to rock paper scissors for it?", "gert slugger", true);
		DialogItem itemThree = DialogItem.CreateFunc( TestCallback );
		DialogItem itemFour = DialogItem.Create("You clicked yes.", null, false);
		DialogItem itemFive = DialogItem.Create("You said no.", null, false);

		itemOne.nextItem = itemTwo;
		itemTwo.nextItem = itemThree;
		itemThree.nextItem = itemFour;
		itemTwo.declineItem = itemFive;

		StartCoroutine(DialogSequence(itemOne));
	}

	void TestCallback()
	{
		Debug.Log("Test callback called");
		PressContinue();
	}
}
