/*
 * Permit flags and closes the popup; closing then sends the approval through the list.
 */
using UnityEngine;

public class FriendPermitPopup : FriendPopupBase
{
	public void Permit()
	{
		isExecute = true;
		Close ();
	}

	protected override void OnClosed()
	{
		if (isExecute) {
			list.SendFriendPermit (target);
		}
		base.OnClosed ();
	}
}
