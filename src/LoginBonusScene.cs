/*
 * Shows the login bonus pages one by one, then fades out and moves to the home scene.
 * LoadCoroutine goes straight home when GameDataCache holds no bonus data; otherwise it loads the
 * item atlas, sorts the server rewards by type and queues them as first-7-days, then monthly, then
 * total, with the total queued twice. Each tap calls nextScene, which takes one queued reward and
 * runs its page coroutine, and isLocked blocks taps until that page is done. The two total entries
 * share one page: the first shows the current reward, the second switches it to the next reward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/// <summary>
/// ログインボーナス画面制御Script
/// </summary>
public class LoginBonusScene : Scene
{
	/// <summary>
	/// ログインボーナス状態
	/// </summary>
	private enum LOGIN_BONUS_TYPE{
		TOTAL = 2,				// 累計ログインボーナス
		FIRST7DAYS = 3,			// 初回7日ログインボーナス
		MONTHLY = 4,			// 月次ログインボーナス
	};

	/// <summary>
	/// アトラス情報
	/// </summary>
	private UIAtlas itemAtlas = null;

	/// <summary>
	/// 累計ログインボーナス
	/// </summary>
	[SerializeField]
	private UILabel TotalLoginBonusCount;		//継続日数

	[SerializeField]
	private UILabel TotalLoginBonusNextCount;	// 次に貰える日数

	[SerializeField]
	private UILabel[] TotalLoginBonusText;		// ログインボーナス獲得アイテム

	[SerializeField]
	private GameObject TotalLoginBonusRoot;

	[SerializeField]
	private UISprite[] TotalLoginBonusItems;	// 現在のボーナス

	[SerializeField]
	private UISprite[] TotalLoginBonusNextItems;	//次のボーナス

	[SerializeField]
	private Animator[] LoginBonusAnimator;

	/// <summary>
	/// 月次ログインボーナス
	/// </summary>
	[SerializeField]
	private UILabel MonthlyLoginBonusCount;

	[SerializeField]
	private UILabel[] MonthlyLoginBonusText;	

	[SerializeField]
	private UISprite[] MonthlyLoginBonusItems;

	[SerializeField]
	private GameObject MonthlyLoginBonusRoot;

	[SerializeField]
	private LoginBonusItem[] MonthlyLoginBonusItemTable;

	[SerializeField]
	private GameObject[] MonthlyLoginBonusStamp;
	
	[SerializeField]
	private GameObject[] MonthlyLoginBonusStampStop;

	/// <summary>
	/// 7日間ログインボーナス
	/// </summary>
	[SerializeField]
	private GameObject rookieLoginBonusRoot;

	[SerializeField]
	private UILabel rookieLoginBonusCount;

	[SerializeField]
	private UILabel[] rookieLoginBonusText;

	[SerializeField]
	private UISprite[] rookieLoginBonusItems;

	[SerializeField]
	private LoginBonusItem[] rookieLoginBonusItemTable;

	[SerializeField]
	private GameObject[] rookieLoginBonusStamp;

	[SerializeField]
	private GameObject[] rookieLoginBonusStampStop;

	private UITweener currentStamp;

	private Queue<RewardInfo> displayQueue = new Queue<RewardInfo>();

	[SerializeField]
	private CardTexture first7Navi;

	[SerializeField]
	private CardTexture monthlyNavi;

	[SerializeField]
	private CardTexture totalNavi;

	private bool isTotalLoginBonusFirstView = true;

	private bool isLocked = false;

	protected override IEnumerator LoadCoroutine()
	{
		// サウンド
		SingletonMonoBehaviour<SoundManager>.Instance.cleanBGM("BGM_Start1");

		//最大３種類のログインボーナス情報一時保存用
		var tempLogionBonusDic = new Dictionary<LOGIN_BONUS_TYPE, RewardInfo> ();
		// Without bonus data the server action flag is cleared and the scene goes home with no
		// pages.
		if (GameDataCache.LoginBonusData == null) {
			GameDataCache.unsetServerStatus (GameDataCache.SERVER_ACTION_TYPE.LOGIN_BONUS_ACTION);
			OverlayUIController.FadeOut (0.15f, 0f, 0f, 0f);
			yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
			SceneManager.Instance.SetNextScene ("home");
			yield break;
		}
		yield return StartCoroutine (GetComponent<ItemAtlasLoader> ().LoadAtlas ("ItemAtlas"));

		MBEDebug.LogWarning("LoadCoroutine login");

		// Polls getAtlas once a frame until it returns an atlas; after 5 seconds the loop stops
		// and itemAtlas can stay null, leaving non-card icons without an atlas.
		if (itemAtlas == null) {
			float timer = Time.time;
			UIAtlas tempAtlas;
			do {
				yield return 0;
				if (Time.time >= timer + 5) {	//デバッグ中はローディングエラーがインポートのタイミングで起きた時のために五秒間監視してアトラスが取れてない場合はスルー
					break;
				}
				itemAtlas = tempAtlas = GetComponent<ItemAtlasLoader> ().getAtlas ("ItemAtlas");
			} while(tempAtlas == null);
		}

		// Keyed by type, so a later reward of the same type replaces an earlier one; rewards of
		// any other type are stored but never queued.
		foreach (var rewardinfo in GameDataCache.LoginBonusData.rewards) {
			tempLogionBonusDic [(LOGIN_BONUS_TYPE)rewardinfo.type] = rewardinfo;
		}

		// Queue order is page order: first 7 days, then monthly, then total.
		if (tempLogionBonusDic.ContainsKey (LOGIN_BONUS_TYPE.FIRST7DAYS)) {
			displayQueue.Enqueue (tempLogionBonusDic [LOGIN_BONUS_TYPE.FIRST7DAYS]);
		}
		if (tempLogionBonusDic.ContainsKey (LOGIN_BONUS_TYPE.MONTHLY)) {
			displayQueue.Enqueue (tempLogionBonusDic [LOGIN_BONUS_TYPE.MONTHLY]);
		}
		if (tempLogionBonusDic.ContainsKey (LOGIN_BONUS_TYPE.TOTAL)) {
			isTotalLoginBonusFirstView = true;
			// Queued twice: startTotalLoginBonus uses isTotalLoginBonusFirstView to show the
			// current reward on the first pass and the next reward on the second.
			displayQueue.Enqueue (tempLogionBonusDic [LOGIN_BONUS_TYPE.TOTAL]);
			displayQueue.Enqueue (tempLogionBonusDic [LOGIN_BONUS_TYPE.TOTAL]);
		}

		// The tutorial step is reported only while the saved progress is below it, and the report
		// coroutine is not awaited.
		if (GameDataCache.TutorialProgress < (int)TutorialEventManager.EVENT_ID.LOGIN_BONUS) {
			// プログレスが12未満なら
			StartCoroutine (VoltAPI.getInstance.tutorialProgressReport ((int)TutorialEventManager.EVENT_ID.LOGIN_BONUS, 1));
		}

		if (OverlayUIController.IsLoadingView) {
			OverlayUIController.loadingEnd();
			yield return StartCoroutine (OverlayUIController.Instance.waitLoadingAction());
		}

		// The first page opens without a tap, and isLocked is held until it has shown. The queue keeps its own
		// references, so clearing LoginBonusData below does not affect it.
		isLocked = true;
		StartCoroutine (nextScene ());

		fButtonEnable = true;
		// The server action flag and the cached data are cleared only after the first page has
		// been started.
		GameDataCache.unsetServerStatus (GameDataCache.SERVER_ACTION_TYPE.LOGIN_BONUS_ACTION);
		GameDataCache.LoginBonusData = null;
	}

	protected override void Initialize ()
	{
		//初期化
		SceneManager.Instance.enabled = true;
	}

	protected override IEnumerator ResetCoroutine ()
	{
		yield return null;
	}

	protected override IEnumerator EndCoroutine ()
	{
		// Releases the three navigator card textures when the scene ends.
		first7Navi.UnLoadCardTexture();
		monthlyNavi.UnLoadCardTexture();
		totalNavi.UnLoadCardTexture();
		yield return null;
	}

	protected override IEnumerator UnloadCoroutine ()
	{
		yield return null;
	}

	/// <summary>
	/// The scene base's move hooks have no work in this scene.
	/// </summary>
	protected override void MoveStart(){}
	protected override void MoveReset(){}
	protected override void MoveLoad(){}
	protected override void MovePlay(){}
	protected override void MoveEnd(){}
	protected override void MoveUnload(){}
	protected override void MoveStop(){}

	public void onTouchScreen()
	{
		// Ignored while a page is still being shown, so taps cannot run two pages at once.
		if (!isLocked) {
			isLocked = true;
			StartCoroutine (nextScene ());
		}
	}
	private IEnumerator nextScene()
	{
		// Once every queued page has been shown, the next tap fades out and moves home.
		if (displayQueue.Count == 0) {
			MBEDebug.Log ("nextScene SetNextScene");
			OverlayUIController.FadeOut (0.15f, 0f, 0f, 0f);
			yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
			SceneManager.Instance.SetNextScene ("home");
			yield break;
		}
		RewardInfo target = displayQueue.Dequeue ();
		MBEDebug.Log (((LOGIN_BONUS_TYPE)target.type).ToString ());
		switch ((LOGIN_BONUS_TYPE)target.type) {
		case LOGIN_BONUS_TYPE.FIRST7DAYS:
			yield return StartCoroutine (startFirst7LoginBonus (target));
			break;
		case LOGIN_BONUS_TYPE.MONTHLY:
			yield return StartCoroutine (startMonthlyLoginBonus (target));
			break;
		case LOGIN_BONUS_TYPE.TOTAL:
			yield return StartCoroutine (startTotalLoginBonus (target));
			break;
		default:
			yield break;
		}
		// Unlocked only after the page coroutine has finished, so the next tap starts the next
		// page.
		isLocked = false;
	}

	/// <summary>
	/// Hides all three page roots and stops every bonus animator before a page turns its own on,
	/// and drops currentStamp so a stamp from the previous page cannot be replayed.
	/// </summary>
	private void deactivateAll()
	{
		currentStamp = null;
		rookieLoginBonusRoot.SetActive (false);
		MonthlyLoginBonusRoot.SetActive (false);
		TotalLoginBonusRoot.SetActive (false);
		foreach (var j in LoginBonusAnimator) {
			j.enabled = false;
		}
	}

	/// <summary>
	/// ログインボーナスアイコンセット
	/// </summary>
	/// <returns>The bonus icon.</returns>
	/// <param name="sprite">Sprite.</param>
	/// <param name="item">Item.</param>
	private IEnumerator setBonusIcon(UISprite sprite, RewardDescription item)
	{
		// Card rewards draw through a CardTexture whose private texture field is set by reflection
		// to this object's UITexture, so the object needs UISprite, UITexture and CardTexture
		// components; other rewards switch back to the sprite and take their sprite name from the
		// item atlas.
		if (item.category.Equals ("card")) {
			sprite.GetComponent<UISprite> ().enabled = false;
			sprite.GetComponent<UITexture> ().enabled = true;
			FieldInfo info = sprite.GetComponent<CardTexture> ().GetType ().GetField ("texture", BindingFlags.NonPublic | BindingFlags.Instance);
			info.SetValue (sprite.GetComponent<CardTexture> (), sprite.GetComponent<UITexture> ());
			yield return StartCoroutine (sprite.GetComponent<CardTexture> ().Load (item.resource, CardTexture.CardType.Battle, false));
		} else {
			sprite.GetComponent<UISprite> ().enabled = true;
			sprite.GetComponent<UITexture> ().enabled = false;
			sprite.atlas = itemAtlas;
			sprite.spriteName = item.resource;
		}
	}


	/// <summary>
	/// 報酬のテキストセット
	/// </summary>
	/// <returns>The item text.</returns>
	/// <param name="text">Text.</param>
	/// <param name="rewardList">Reward list.</param>
	private IEnumerator setItemText(UILabel[] text, RewardDescription[] rewardList)
	{
		// Fills exactly two labels, so text needs at least two entries; rewards past the second
		// are not written, and a missing second one hides its label. Example: manageId 1000001
		// with count 12000 shows 12,000, grouped by the current culture, followed by the name.
		for (int i = 0; i < 2; i++) {
			//とりあえずアイテム2個まで表示する
			if (i < rewardList.Length) {
				text[i].gameObject.SetActive (true);
				if (rewardList [i].category.Equals ("card")) {
					text [i].text = rewardList [i].name;
				} else if (rewardList [i].manageId == 1000001) {
					text [i].text = rewardList [i].count.ToString("N0") + rewardList[i].name;
				} else if (rewardList [i].manageId == 1000002) {
					text [i].text = rewardList [i].count.ToString("N0") + "開発pt";
				} else if (rewardList [i].manageId == 1200001) {
					text [i].text = string.Format ("{0}  {1}枚", rewardList [i].name, rewardList [i].count);
				} else {
					text [i].text = string.Format ("{0}  {1}個", rewardList [i].name, rewardList [i].count);
				}
			} else {
				text[i].gameObject.SetActive (false);
			}
		}
		yield break;
	}

	private IEnumerator setItemDatas(UILabel[] text, UISprite[] items, RewardDescription[] rewardList)
	{
		// One icon slot per sprite, loaded in turn and each awaited; slots beyond the reward count
		// are hidden.
		for (int i = 0; i < items.Length; i++) {
			if (i < rewardList.Length) {
				items [i].gameObject.SetActive (true);
				yield return StartCoroutine (setBonusIcon(items [i], rewardList [i]));
			} else {
				items [i].gameObject.SetActive (false);
			}
		}
		// text may be null, as the next-reward view passes, to set icons only.
		if (text != null) {
			yield return StartCoroutine (setItemText (text, rewardList));
		}
		yield return null;
	}

	private IEnumerator startFirst7LoginBonus(RewardInfo info)
	{
		OverlayUIController.FadeOut (0.15f, 0f, 0f, 0f,1f,true);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		yield return StartCoroutine (first7Navi.Load ());
		deactivateAll ();
		rookieLoginBonusRoot.SetActive (true);
		// Seven fixed stamps. With position 3, stamps 0 and 1 show the stop stamp, stamp 2 shows
		// the animated stamp kept in currentStamp, and 3 to 6 stay empty; rewardTable needs at
		// least seven entries.
		for (int i = 0; i < 7; i++) {
			rookieLoginBonusStampStop [i].SetActive (false);
			rookieLoginBonusStamp [i].SetActive (false);
			if (i < info.position - 1) {
				rookieLoginBonusStampStop[i].SetActive(true);
			}
			else if( i == info.position - 1 ) {
				rookieLoginBonusStamp [i].SetActive (true);
				currentStamp = rookieLoginBonusStamp[i].GetComponent<UITweener>();
				MBEDebug.LogWarningObject (currentStamp);
			}
			yield return StartCoroutine(rookieLoginBonusItemTable [i].setData (info.rewardTable[i], itemAtlas));
		}
		yield return StartCoroutine (setItemDatas (rookieLoginBonusText, rookieLoginBonusItems, info.rewardList));
		rookieLoginBonusCount.text = info.position.ToString ();
		OverlayUIController.FadeIn (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		// Animator index 1 is enabled for this page, as index 2 is for monthly and 0 for total;
		// deactivateAll turns them off again.
		LoginBonusAnimator [1].enabled = true;
	}
	private IEnumerator startMonthlyLoginBonus(RewardInfo info)
	{
		OverlayUIController.FadeOut (0.15f, 0f, 0f, 0f,1f,true);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		yield return StartCoroutine (monthlyNavi.Load ());
		deactivateAll ();
		MonthlyLoginBonusRoot.SetActive (true);
		// Thirty slots are cleared, but only those with a rewardTable entry are stamped and
		// filled, so a 28-entry table leaves slots 28 and 29 empty.
		for (int i = 0; i < 30; i++) {
			MonthlyLoginBonusStampStop [i].SetActive (false);
			MonthlyLoginBonusStamp [i].SetActive (false);
			if (i < info.rewardTable.Length) {
				if (i < info.position - 1) {
					MonthlyLoginBonusStampStop [i].SetActive (true);
				} else if (i == info.position - 1) {
					MonthlyLoginBonusStamp [i].SetActive (true);
					currentStamp = MonthlyLoginBonusStamp [i].GetComponent<UITweener> ();
				}
				yield return StartCoroutine(MonthlyLoginBonusItemTable[i].setData (info.rewardTable[i], itemAtlas));
			}
		}
		yield return StartCoroutine (setItemDatas (MonthlyLoginBonusText, MonthlyLoginBonusItems, info.rewardList));
		MonthlyLoginBonusCount.text = info.position.ToString ();
		OverlayUIController.FadeIn (0.15f);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		LoginBonusAnimator [2].enabled = true;
	}

	private IEnumerator startTotalLoginBonus(RewardInfo info)
	{
		// First pass: fades to the page and shows the current reward with its count and next day.
		if (isTotalLoginBonusFirstView)	{
			OverlayUIController.FadeOut (0.15f, 0f, 0f, 0f,1f,true);
			yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
			yield return StartCoroutine (totalNavi.Load ());
			deactivateAll ();
			TotalLoginBonusRoot.SetActive (true);
			TotalLoginBonusCount.text = info.position.ToString ();
			TotalLoginBonusNextCount.text = info.nextPosition.ToString ();
			yield return StartCoroutine (setItemDatas (TotalLoginBonusText, TotalLoginBonusItems, info.rewardList));
			// Labels 2 and 3 carry fixed lines around the reward names, so the label array needs
			// four entries while setItemText fills only 0 and 1.
			TotalLoginBonusText [2].text = "いつも遊んでくれてありがとう！";
			TotalLoginBonusText [3].text = "を獲得しました。";
			OverlayUIController.FadeIn (0.15f);
			LoginBonusAnimator [0].enabled = true;
			yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
			// Flips so the second queued total entry shows the next reward instead.
			isTotalLoginBonusFirstView = false;
		}
		else {
			// Without a next reward the second pass does nothing and the flag stays false.
			if (info.nextRewardList == null) {
				yield break;
			}
			yield return StartCoroutine (setItemDatas (null, TotalLoginBonusNextItems, info.nextRewardList));
			// The Next trigger plays the switch animation; the text is swapped 0.75 seconds later.
			LoginBonusAnimator [0].SetTrigger("Next");
			yield return new WaitForSeconds (0.75f);
			yield return StartCoroutine (setItemText(TotalLoginBonusText, info.nextRewardList));
			TotalLoginBonusText [2].text = string.Format ("次回は{0}日目に", info.nextPosition);
			TotalLoginBonusText [3].text = "を貰えますよ。";
			// Reset so any later total entry starts from the current-reward view again.
			isTotalLoginBonusFirstView = true;
		}
	}

	/// <summary>
	/// アニメーションが開始した時
	/// </summary>
	private void OnEnable()
	{
		OverlayUIController.FadeOut (0f, 0f, 0f, 0f);
	}

	/// <summary>
	/// スタンプアニメーションのスタート
	/// </summary>
	public void StartStampAnimation()
	{
		// currentStamp is set only by the first-7-days and monthly pages at the current position;
		// on the total page, or when no slot matches the position, it stays null and nothing
		// plays.
		if (currentStamp != null) {
			currentStamp.PlayForward ();
		}
	}
}

/// <summary>
/// サーバーから返ってくるログインボーナス報酬情報
/// </summary>
[System.Serializable]
public class RewardDescription{
	public ulong manageId;			// アイテムのマネージID
	public string name;				// アイテムの名前
	public string category;			// アイテムのカテゴリ
	public int count;				// 報酬の個数
	public string resource;			// リソース名
	public string item_unit;		// アイテムの単位（キャラクター,コイン,石など。カードの時は枚で送信されているが中身を見てないので名前とあってるかは未確認）
	/// <summary>
	/// item_unit is not set here and keeps its default of null.
	/// </summary>
	public RewardDescription (){
		manageId = 0;
		name = null;
		category = null;
		count = 0;
		resource = null;
	}
}
