/*
 * Loads the mail list through the cache connector, then builds the friend request and mail lists
 * from the cache, taking a missing list as empty, and fades in. Buttons work only after the fade
 * ends; the back button then turns them off so it acts once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mail and friend request screen (level "mail"). The back button returns to the screen that opened it.
/// </summary>
public class MailScene : Scene
{
	public enum ReturnScene
	{
		Home,
		Friend,
	}

	[SerializeField] private FriendRequestList friendRequestList;
	[SerializeField] private UILabel friendCountLabel;
	[SerializeField] private MailList mailList;

	/// <summary>
	/// Static, so it outlives the screen: it stays Home until SetReturnScene runs, and keeps its
	/// last value for later visits.
	/// </summary>
	private static ReturnScene returnScene = ReturnScene.Home;

	public static void SetReturnScene(ReturnScene scene)
	{
		returnScene = scene;
	}

	protected override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return StartCoroutine(GameDataCache.getCacheConnector.getMailList(IsReset));
		DownloadFriendRequest[] requests = GameDataCache.FriendRequestList != null ? GameDataCache.FriendRequestList.ToArray() : new DownloadFriendRequest[0];
		yield return StartCoroutine(friendRequestList.CreateListItems(requests));
		yield return StartCoroutine(mailList.CreateListItems(GameDataCache.MailList != null ? GameDataCache.MailList : new Message[0]));
		OverlayUIController.FadeIn();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		fButtonEnable = true;
	}

	/// <summary>
	/// Shows the number of pending friend requests; none hides the badge.
	/// </summary>
	public void SetFriendCount(int count)
	{
		friendCountLabel.text = count.ToString();
		// Zero or a negative count hides the label, though its text is still set.
		friendCountLabel.gameObject.SetActive(count > 0);
	}

	public void pushReturnButton()
	{
		if (!fButtonEnable)
		{
			return;
		}
		fButtonEnable = false;
		// Friend goes to the "PRcode" level, Home to "home".
		SceneManager.Instance.SetNextSceneAdditive(returnScene == ReturnScene.Home ? "home" : "PRcode", true);
	}
}
