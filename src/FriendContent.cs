/*
 * Shows one row of the friend list: name, level, last login, favorite lock and leader card. Taps
 * go to the parent FriendListScene. SetParentList must be called before any touch arrives, because
 * both touch handlers call into parentList.
 */
using UnityEngine;

public class FriendContent : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private UILabel loginLabel;
	[SerializeField] private UILabel cardLevelLabel;
	[SerializeField] private CardTexture cardTex;
	[SerializeField] private GameObject lockObj;
	[SerializeField] private TouchUtility touchUtil;
	
	private FriendParam friend;
	public FriendParam Friend { get { return friend; } }
	
	private FriendListScene parentList;
	
	public void Awake()
	{
		if (touchUtil != null) {
			// Holding for one second calls OnPressLong and releasing calls OnPush; both are
			// invoked by method name on this gameObject.
			touchUtil.AddTouchCallback (TouchUtility.TOUCH_STATUS.STILL_HOLD,
			                 1.0f, "OnPressLong", this.gameObject);
			touchUtil.AddTouchCallback (TouchUtility.TOUCH_STATUS.STILL_RELEASE, 
			                 1.0f, "OnPush", this.gameObject);
		}
	}
	
	public void SetParentList (FriendListScene list)
	{
		this.parentList = list;
	}
	
	public void UpdateContents (FriendParam friend, FriendListScene.SortType sortType)
	{
		this.friend = friend;
		
		this.nameLabel.text = friend.name;
		this.levelLabel.text = friend.level.ToString();
		this.loginLabel.text = friend.lastLogin;
		this.lockObj.SetActive(friend.favorite);
		UpdateSortType (sortType);
		
		// The card texture loads in a coroutine, so it can appear after the labels.
		StartCoroutine(this.cardTex.Load (friend.leader.resource, CardTexture.CardType.Battle, true));
	}
	
	public void UpdateSortType (FriendListScene.SortType sortType)
	{
		// Level is the default: a leader at level 35 shows "Lv.35". Attack, recovery and HP sorts
		// show the raw stat, rare sort shows nothing, and any other sort type keeps the level.
		string valueStr = "Lv." + friend.leader.level.ToString ();
		
		switch (sortType) {
		case FriendListScene.SortType.LeaderAttack:
			valueStr = friend.leader.attack.ToString();
			break;
		case FriendListScene.SortType.LeaderRecovery:
			valueStr = friend.leader.recovery.ToString();
			break;
		case FriendListScene.SortType.LeaderHP:
			valueStr = friend.leader.hitpoint.ToString();
			break;
		case FriendListScene.SortType.LeaderRare:
			valueStr = "";
			break;
		}
		this.cardLevelLabel.text = valueStr;
	}
	
	public void SetFavorite (bool favorite)
	{
		// Changes the FriendParam in place, so anything else holding that friend sees the new
		// flag.
		friend.favorite = favorite;
		this.lockObj.SetActive (favorite);
	}
	
	public void OnPush()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		parentList.OnPushFriend(this);
	}
	
	public void OnPressLong()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common2", 0.5f);
		parentList.ShowCardDetail(this);
	}
}
