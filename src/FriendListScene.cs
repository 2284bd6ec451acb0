/*
 * Downloads the friend list, shows it in a paged list and lets the player favorite or remove the
 * friend picked last. LoadCoroutine copies the downloaded array into friendList, and the page
 * manager fills each row object by position through dataSetter. The selected field carries a tap
 * or long press over to the popup actions, so UpdateFavorite and RemoveFriend act on the row
 * picked before them. fButtonEnable opens only after the fade-in has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Friend list screen (level "FriendList"). A tap opens the friend's detail popup; a long press opens
/// the leader card's detail.
/// </summary>
public class FriendListScene : Scene
{
	public enum SortType
	{
		LeaderAttack,
		LeaderRecovery,
		LeaderHP,
		LeaderRare,
	}

	public static DownloadFriendList DLData;
	/// <summary>
	/// The result fields are set to null before each request and read after it, so an answer left
	/// over from an earlier request is never taken for this one's.
	/// </summary>
	public static ConnectResultNotice resultRemove;
	public static ConnectResultNotice resultFavorite;

	[SerializeField] private PageManager pageManager;
	[SerializeField] private GameObject friendPrefab;
	[SerializeField] private FriendDetailPopup detailPopup;
	[SerializeField] private UILabel friendCountLabel;

	private List<FriendParam> friendList = new List<FriendParam>();
	private SortType sortType = SortType.LeaderAttack;
	private FriendContent selected;

	protected override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		// The page manager calls dataSetter with a row object and that row's position.
		pageManager.DataSetter = new Action<GameObject, int>(dataSetter);
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return StartCoroutine(GameDataCache.getCacheConnector.getFriendList(IsReset));
		// Cleared before filling, so loading again does not append a second copy of the friends.
		friendList.Clear();
		if (DLData != null && DLData.friendList != null)
		{
			friendList.AddRange(DLData.friendList);
			// For example, 12 friends and friendMax 50 show "12/50". A null DLData or list leaves
			// the list empty and the label unchanged.
			friendCountLabel.text = friendList.Count + "/" + DLData.friendMax;
		}
		yield return StartCoroutine(pageManager.Initialize(friendList.Count, friendPrefab));
		OverlayUIController.FadeIn();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		fButtonEnable = true;
	}

	private void dataSetter(GameObject obj, int pos)
	{
		// Page objects past the end are hidden; with 3 friends, the object at position 3 is
		// deactivated.
		obj.SetActive(pos < friendList.Count);
		if (obj.activeSelf)
		{
			FriendContent content = obj.GetComponent<FriendContent>();
			content.SetParentList(this);
			content.UpdateContents(friendList[pos], sortType);
		}
	}

	public void OnPushFriend(FriendContent friend)
	{
		if (!fButtonEnable)
		{
			return;
		}
		// Buttons stay off until the popup has filled its labels (OnPushFriendFinished).
		fButtonEnable = false;
		selected = friend;
		StartCoroutine(detailPopup.Open(friend, this));
	}

	public void OnPushFriendFinished()
	{
		fButtonEnable = true;
	}

	/// <summary>
	/// Opens the leader card's detail; null means the friend of the open detail popup.
	/// </summary>
	public void ShowCardDetail(FriendContent friend)
	{
		// A non-null argument replaces the selection, so a long press also sets the target of
		// later favorite and remove calls.
		if (friend != null)
		{
			selected = friend;
		}
		if (selected == null)
		{
			return;
		}
		// The detail scene returns to this level by this name.
		CharacterDetailScene.backSceneName = "FriendList";
		CharacterDetailScene.s_MenuCardParam = selected.Friend.leader;
		CharacterDetailScene.isFriend = true;
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	public void UpdateFavorite(bool favorite)
	{
		StartCoroutine(updateFavorite(selected, favorite));
	}

	private IEnumerator updateFavorite(FriendContent friend, bool favorite)
	{
		resultFavorite = null;
		// The flag is sent as "1" for favorite and "0" otherwise; the row changes only when the
		// answer reports success.
		yield return StartCoroutine(GameDataCache.getCacheConnector.saveUpdateFriendFavorite(friend.Friend.characterId, favorite ? "1" : "0"));
		if (resultFavorite != null && resultFavorite.result)
		{
			friend.SetFavorite(favorite);
		}
	}

	public void RemoveFriend()
	{
		StartCoroutine(removeFriend(selected));
	}

	private IEnumerator removeFriend(FriendContent friend)
	{
		resultRemove = null;
		yield return StartCoroutine(GameDataCache.getCacheConnector.saveRemoveFriend(friend.Friend.characterId));
		if (resultRemove != null && resultRemove.result)
		{
			// On success the cached array is replaced with the shortened list, so a later load
			// shows the removal. The count label drops by one (12/50 to 11/50) and the pages are
			// rebuilt for the new count.
			friendList.Remove(friend.Friend);
			if (DLData != null)
			{
				DLData.friendList = friendList.ToArray();
				friendCountLabel.text = friendList.Count + "/" + DLData.friendMax;
			}
			GameDataCache.GUserStatus.flen--;
			selected = null;
			yield return StartCoroutine(pageManager.Initialize(friendList.Count, friendPrefab));
		}
	}

	public void pushReturnButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
	}
}
