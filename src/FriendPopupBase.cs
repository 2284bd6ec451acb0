/*
 * Base for the friend-request confirmation popups: Open fills in the requester's name, last login,
 * level and leader card, and keeps the request and the list for a subclass to act on when the
 * popup closes.
 */
using UnityEngine;

public class FriendPopupBase : IPopupBase
{
	[SerializeField]
	protected UILabel nameLabel;
	[SerializeField]
	protected UILabel loginLabel;
	[SerializeField]
	protected CardTexture cardTex;
	[SerializeField]
	protected HeaderRank rank;

	protected FriendRequest target;
	protected FriendRequestList list;
	protected bool isExecute;

	public void Open(FriendRequest target, FriendRequestList list)
	{
		base.Open ();
		// Cleared on every Open, so a popup closed without confirming sends nothing.
		isExecute = false;
		this.target = target;
		this.list = list;
		nameLabel.text = target.Request.name;
		loginLabel.text = target.Request.lastLogin;
		rank.setParameter (target.Request.level);
		StartCoroutine (cardTex.Load (target.Request.leader, CardTexture.CardType.Battle));
	}
}
