using UnityEngine;

/// <summary>
/// A popup with a title, a message and one button (OnPushOK). On close it sends notifyMessage to
/// notifyObject, once.
/// </summary>
public class PopupSimple : IPopupBase
{
	protected GameObject notifyObject;
	protected string notifyMessage;

	public bool IsOpen
	{
		get { return isOpen; }
	}

	public void Open(string title, string message, GameObject notifyObj, string notifyMsg)
	{
		notifyObject = notifyObj;
		notifyMessage = notifyMsg;
		Open(title, message);
	}

	public void OnPushOK()
	{
		Close();
	}

	protected override void OnClosed()
	{
		base.OnClosed();
		Notify(notifyMessage);
	}

	protected void Notify(string message)
	{
		GameObject target = notifyObject;
		notifyObject = null;
		if (target != null && !string.IsNullOrEmpty(message))
		{
			target.SendMessage(message);
		}
	}
}
