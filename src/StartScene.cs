using UnityEngine;
using System.Collections;

/// <summary>
/// Title ("tap to start") screen, the hub every error and the date change return to. Checks the
/// app version, shows the version notice when an update exists, then goes home after a tap or
/// a few seconds, first offering to resume a quest left in its battle. Its cache clear button
/// downloads the data again.
/// </summary>
public class StartScene : Scene
{
	/// <summary>
	/// Set when a battle left unfinished is dropped here; the next login sends it (btd=1) and
	/// clears it.
	/// </summary>
	public static bool battle_deleted_flg = false;

	private const float AUTO_CHANGE_TIME = 5.0f;

	[SerializeField]
	private StartTextVersionInfoPopupWindow versionInfoPopup;

	// Asks whether a quest left in progress is resumed.
	[SerializeField]
	private PopupYesNo battlePopup;

	// Asks whether the downloaded data is cleared.
	[SerializeField]
	private PopupYesNo cacheClearPopup;

	private bool isPushEnable;
	private bool isChange;

	protected override void Initialize()
	{
		isPushEnable = false;
		isChange = false;
		if (versionInfoPopup != null)
		{
			versionInfoPopup.startScene = this;
			versionInfoPopup.gameObject.SetActive(false);
		}
	}

	protected override IEnumerator LoadCoroutine()
	{
		if (OverlayUIController.IsLoadingView)
		{
			OverlayUIController.loadingEnd(true);
			yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitLoadingAction());
		}
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECTOR_TYPE.API));
		GameDataCache.versiondata = null;
		yield return StartCoroutine(VoltAPI.getInstance.getVersion());

		// This version is refused: only the update button is offered.
		if (GameDataCache.versiondata != null && !GameDataCache.versiondata.checkResult)
		{
			openVersionInfo(WordDefine.START_TITLE_TEXT_UPDATE, WordDefine.START_MESSAGE_TEXT_UPDATE_NEED, true);
			yield break;
		}
		// An optional update: the notice offers to go on without it (pushNonUpdate).
		if (GameDataCache.AppInfo != null && GameDataCache.AppInfo.existUpdate)
		{
			openVersionInfo(WordDefine.START_TITLE_TEXT_UPDATE, WordDefine.START_MESSAGE_TEXT_UPDATE, false);
			yield break;
		}

		isPushEnable = true;
		Scene.fButtonEnable = true;
		//一定時間経過したら次へ
		yield return new WaitForSeconds(AUTO_CHANGE_TIME);
		pushChangeScene();
	}

	protected override IEnumerator EndCoroutine()
	{
		OverlayUIController.FadeOut(0.1f, Color.black);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
	}

	private void openVersionInfo(string title, string message, bool isUpdateOnly)
	{
		versionInfoPopup.gameObject.SetActive(true);
		versionInfoPopup.Open();
		versionInfoPopup.initialize();
		versionInfoPopup.setParameter(title, message, isUpdateOnly);
	}

	/// <summary>
	/// The tap on the title screen.
	/// </summary>
	public void pushChangeScene()
	{
		if (!isPushEnable)
		{
			return;
		}
		changeScene();
	}

	/// <summary>
	/// Goes home (which a pending login turns into LoginBonus), once.
	/// </summary>
	public void changeScene()
	{
		if (isChange)
		{
			return;
		}
		isChange = true;
		// A player with no tutorial step done (status 0, which PreLoad sends here) starts the tutorial.
		if (GameDataCache.GameStartData != null && GameDataCache.GameStartData.tutorialProgress != null && GameDataCache.GameStartData.tutorialProgress.status == TutorialDefine.INCOMPLETE)
		{
			SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName((TutorialDefine.TUTORIAL_TYPE)GameDataCache.GameStartData.tutorialProgress.progressId));
			return;
		}
		// A quest left in its battle: the player is asked whether to resume it.
		if (GameDataCache.GameStartData != null && !string.IsNullOrEmpty(GameDataCache.GameStartData.battleCode))
		{
			askResumeBattle();
			return;
		}
		goHome();
	}

	public void askResumeBattle()
	{
		battlePopup.Open(string.Empty, WordDefine.START_MESSAGE_TEXT_BATTLE, gameObject, "resumeBattle", "askDropBattle");
	}

	/// <summary>
	/// Yes: the battle goes on from its save, with its stage fetched again (BattleManager.LoadStageData).
	/// </summary>
	public void resumeBattle()
	{
		GameDataCache.GameStartData.battleCode = string.Empty;
		SceneManager.Instance.SetNextScene("Stage");
	}

	/// <summary>
	/// No: the loss of the quest is confirmed, or the first question asked again.
	/// </summary>
	public void askDropBattle()
	{
		battlePopup.Open(string.Empty, WordDefine.START_MESSAGE_TEXT_BATTLE_CONFIRM, gameObject, "dropBattle", "askResumeBattle");
	}

	/// <summary>
	/// The quest is dropped: the server is told at login.
	/// </summary>
	public void dropBattle()
	{
		battle_deleted_flg = true;
		GameDataCache.GameStartData.battleCode = string.Empty;
		goHome();
	}

	/// <summary>
	/// The cache clear button: once confirmed, the downloaded data is deleted and downloaded again (PreLoad); the
	/// play data, kept by the server, stays.
	/// </summary>
	public void pushCacheClear()
	{
		if (!isPushEnable || isChange)
		{
			return;
		}
		isChange = true;
		cacheClearPopup.Open(WordDefine.START_MESSAGE_TEXT_CACHECLEAR_TIELE, WordDefine.START_MESSAGE_TEXT_CACHECLEAR_CONFIRM, gameObject, "clearCache", "cancelCacheClear");
	}

	public void cancelCacheClear()
	{
		isChange = false;
	}

	public void clearCache()
	{
		LocalCache.getInstance.cleanLocalDataAll();
		GameDataCache.clearAssetLoadData();
		OverlayUIController.OpenPopup(WordDefine.START_MESSAGE_TEXT_DELETED_TIELE, WordDefine.START_MESSAGE_TEXT_DELETED, gameObject, "downloadAgain");
	}

	public void downloadAgain()
	{
		SceneManager.Instance.SetNextScene("PreLoad");
	}

	// Leaving the title screen is a login: the move home becomes LoginBonus.
	private void goHome()
	{
		SceneManager.Instance.onChangeLogin();
		SceneManager.Instance.SetNextScene("home");
	}
}
