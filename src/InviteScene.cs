/*
 * Loads the invite data, fills the code and both count labels from GameDataCache.IData, and
 * enables the buttons after the fade. Sending a code clears DLData, waits for the save call, then
 * shows the OK message or, for a null answer or any other checkResult, the NG message.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Invite screen (level "Invite"): shows the player's own invite code and counts, and sends a
/// code received from another player.
/// </summary>
public class InviteScene : Scene
{
	public static ReceiveResultData DLData;

	[SerializeField] private UILabel inviteCodeLabel;
	[SerializeField] private UILabel inviteCountLabel;
	[SerializeField] private UILabel invitedCountLabel;
	[SerializeField] private UIInput codeInput;
	[SerializeField] private UILabel messageLabel;

	protected override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return StartCoroutine(GameDataCache.getCacheConnector.getInviteData(IsReset));
		InData data = GameDataCache.IData;
		// Without data the labels keep their previous text.
		if (data != null)
		{
			inviteCodeLabel.text = data.inviteCode;
			inviteCountLabel.text = data.inviteCount.ToString();
			invitedCountLabel.text = data.invitedCount.ToString();
		}
		// Cleared on each load, so an earlier send's message does not remain.
		messageLabel.text = string.Empty;
		OverlayUIController.FadeIn();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		fButtonEnable = true;
	}

	public void pushSendButton()
	{
		// The code is sent as typed, spaces included.
		StartCoroutine(sendInviteCode(codeInput.value));
	}

	private IEnumerator sendInviteCode(string code)
	{
		DLData = null;
		yield return StartCoroutine(GameDataCache.getCacheConnector.saveInviteCode(code));
		// checkResult 1 means accepted.
		messageLabel.text = (DLData != null && DLData.checkResult == 1) ? WordDefine.MESSAGE_INVITE_OK : WordDefine.WORNING_CODE_NG;
	}

	public void pushReturnButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("home", true);
	}
}
