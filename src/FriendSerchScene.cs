/*
 * Looks a player up by friend code and shows the found name and level, or a message, through
 * showResult, which reads the static DLData. Each search clears DLData first, so a call that fills
 * nothing leaves the screen blank. The request button shows only after a successful search.
 * Pressing it passes the found characterId to a new FriendRequestConnect, whose callback writes
 * the outcome into the message label.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Friend search screen (level "FriendSerch"): looks a player up by friend code and can send a
/// friend request to the one found.
/// </summary>
public class FriendSerchScene : Scene
{
	public enum SerchStatus
	{
		Success,
		NotFound,
		Myself,
	}

	public static SerchResult DLData;

	[SerializeField] private UIInput codeInput;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private UILabel messageLabel;
	[SerializeField] private GameObject requestButton;

	protected override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
	}

	protected override IEnumerator LoadCoroutine()
	{
		// Cleared on load, so the result of an earlier visit is not shown; showResult then blanks
		// the labels and hides the button.
		DLData = null;
		showResult();
		OverlayUIController.FadeIn();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		fButtonEnable = true;
	}

	public void pushSerchButton()
	{
		// Spaces are removed, so "123 456" is sent as "123456".
		StartCoroutine(serch(codeInput.value.Replace(" ", string.Empty)));
	}

	private IEnumerator serch(string code)
	{
		DLData = null;
		yield return StartCoroutine(GameDataCache.getCacheConnector.saveFriendSearch(code));
		showResult();
	}

	private void showResult()
	{
		bool found = DLData != null && DLData.result == SerchStatus.Success && DLData.status != null;
		nameLabel.text = found ? DLData.status.name : string.Empty;
		levelLabel.text = found ? DLData.status.level.ToString() : string.Empty;
		// No message when there is no answer or a player was found. Myself gets its own text, and
		// every other status gets not found, including Success without a status.
		messageLabel.text = (DLData == null || found) ? string.Empty : (DLData.result == SerchStatus.Myself ? WordDefine.FRIEND_SERCH_RESULT_MYSELF : WordDefine.FRIEND_SERCH_RESULT_NOTFOUND);
		requestButton.SetActive(found);
	}

	public void pushRequestButton()
	{
		// Hidden before sending so a second tap cannot send again; it stays hidden after the
		// answer.
		requestButton.SetActive(false);
		FriendRequestConnect connect = new GameObject("connecter").AddComponent<FriendRequestConnect>();
		connect.AddFinishedDownloadCallback(onFinishedRequest);
		connect.StartConnect(DLData.status.characterId);
	}

	private void onFinishedRequest(FriendRequestConnect.Result res)
	{
		// A null result, from a connection error, shows the general error text.
		messageLabel.text = res != null ? FriendRequestConnect.getResultMessage(res.status) : WordDefine.FRIEND_REQUEST_RESULT_ERROR;
	}

	public void pushReturnButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
	}
}
