using UnityEngine;

/// <summary>
/// A popup with Yes and No buttons. It closes on either, then sends the button's message to the
/// notify object.
/// </summary>
public class PopupYesNo : PopupSimple
{
	private string notifyMessageNo;
	private bool isYes;

	public void Open(string title, string message, GameObject notifyObj, string notifyMsgYes, string notifyMsgNo)
	{
		notifyMessageNo = notifyMsgNo;
		Open(title, message, notifyObj, notifyMsgYes);
	}

	/// <summary>Changes the texts and the messages without opening again.</summary>
	public void ChangeMessage(string title, string message, GameObject notifyObj, string notifyMsgYes, string notifyMsgNo)
	{
		if (titleLabel != null) titleLabel.text = title;
		if (messageLabel != null) messageLabel.text = message;
		notifyObject = notifyObj;
		notifyMessage = notifyMsgYes;
		notifyMessageNo = notifyMsgNo;
	}

	public void OnPushYes()
	{
		isYes = true;
		Close();
	}

	public void OnPushNo()
	{
		isYes = false;
		Close();
	}

	protected override void OnClosed()
	{
		gameObject.SetActive(false);
		string message = isYes ? notifyMessage : notifyMessageNo;
		isYes = false;
		notifyMessageNo = null;
		Notify(message);
	}
}
