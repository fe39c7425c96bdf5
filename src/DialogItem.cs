/*
 * One node in a linked dialog chain: text, speaker, an optional yes/no choice, and callbacks the
 * dialog system runs on open, close, accept and decline.
 */
using System;
using UnityEngine;

public class DialogItem
{
	public SurferID speaker = SurferID.None;
	public string message;

	public bool hasChoice;

	public DialogItem nextItem;

	public DialogItem declineItem;

	public Action winAction;
	public DialogItem winItem;
	public Action loseAction;
	public DialogItem loseItem;

	public Action openAction;
	public Action closeAction;

	public Action acceptAction;
	public Action declineAction;

	public bool waitForManualComplete;

	public string acceptMessage = "Sure";
	public string declineMessage = "No Thanks";

	public string customIcon;

	public static DialogItem Create(string message, object speaker, bool hasChoice = false, string customIcon = null)
	{
		DialogItem item = new DialogItem();
		item.message = message;
		item.customIcon = customIcon;

		// A speaker that isn't a SurferID, such as a string, leaves the speaker at None.
		if (speaker is SurferID)
		{
			item.speaker = (SurferID)speaker;
		}

		item.hasChoice = hasChoice;

		return item;
	}

	public static DialogItem CreateFunc( Action action)
	{
		// Its action runs on open, and the item then waits for PressContinue.
		return new DialogItem{ openAction = action, waitForManualComplete = true};
	}

	public DialogItem ComesAfter(DialogItem prevItem)
	{
		prevItem.nextItem = this;
		return this;
	}
}
