/*
 * Popup showing a friend's leader card, with favorite, unfavorite and remove buttons. Open titles
 * it with the friend's name and code, waits for the leader's master data, fills the labels and
 * then tells the list it has finished. Each button records a result and closes the popup; OnClosed
 * applies that result to the list only after closing.
 */
using UnityEngine;
using System.Collections;

public class FriendDetailPopup : IPopupBase
{
	[SerializeField] private UILabel cardNameLabel;
	[SerializeField] private UILabel cardLevelLabel;
	[SerializeField] private UILabel cardHPLabel;
	[SerializeField] private UILabel cardAttackLabel;
	[SerializeField] private UILabel cardRecoverLabel;
	[SerializeField] private UILabel cardSkillLabel;
	[SerializeField] private CardTexture cardTex;
	
	public bool favorite;
	
	private enum ButtonResult
	{
		None,
		Favorite,
		FavoriteCancel,
		Remove
	}
	
	private ButtonResult result;
	
	private FriendListScene list;

	public IEnumerator Open (FriendContent friend, FriendListScene list)
    {
		// The code goes through StringUtility.SplitByCount with a count of 3 and a space separator
		// before it is shown.
		string friendCode = StringUtility.SplitByCount(friend.Friend.friendCode, 3, " ");
        base.Open(friend.Friend.name, "ID : " + friendCode);
        
        this.list = list;
        
        MenuCardParam leader = friend.Friend.leader;

		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(leader.manageId, (CardMasterParams result) => {
			leader.master = result;
		}));
		
        this.cardNameLabel.text = leader.master.display_name;
        this.cardLevelLabel.text = leader.level.ToString();
        this.cardHPLabel.text    = leader.hitpoint.ToString();
        this.cardAttackLabel.text   = leader.attack.ToString();
        this.cardRecoverLabel.text  = leader.recovery.ToString();
        StartCoroutine(this.cardTex.Load(leader.resource, CardTexture.CardType.Battle, true));
		
        // Shows the first skill's name when skill data exists, otherwise a fixed fallback text.
        if(leader.master.characterSkillData != null) 
		{
			//skill名表示
			this.cardSkillLabel.text = leader.master.characterSkillData[0].displayName;
        } 
		else
        {
            this.cardSkillLabel.text = "なし";
        }
		
		// Reset so that closing without pressing a button leaves the list untouched.
		this.result = ButtonResult.None;
		this.list.OnPushFriendFinished();
    }
	
	public void OnPushFavorite()
	{
		this.result = ButtonResult.Favorite;
		base.Close ();
	}
	
	public void OnPushFavoriteCancel()
	{
		this.result = ButtonResult.FavoriteCancel;
		base.Close ();
	}
	
	public void OnPushRemove()
	{
		this.result = ButtonResult.Remove;
		base.Close ();
	}
	
	public void OnPushDetail()
	{
		// Passes null rather than a row.
		this.list.ShowCardDetail(null);
	}
	
	protected override void OnClosed()
	{
		// The list is updated before base.OnClosed runs.
		switch (this.result) {
		case ButtonResult.None:
			break;
		case ButtonResult.Favorite:
			this.list.UpdateFavorite(true);
			break;
		case ButtonResult.FavoriteCancel:
			this.list.UpdateFavorite(false);
			break;
		case ButtonResult.Remove:
			this.list.RemoveFriend ();
			break;
		}
		base.OnClosed ();
	}
}
