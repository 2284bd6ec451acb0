/*
 * Reject flags and closes the popup; closing then sends the rejection through the list.
 */
using UnityEngine;

public class FriendRejectPopup : FriendPopupBase
{
	public void Reject()
	{
		isExecute = true;
		Close ();
	}

	protected override void OnClosed()
	{
		if (isExecute) {
			list.SendFriendReject (target);
		}
		base.OnClosed ();
	}
}
