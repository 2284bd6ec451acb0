/*
 * Claims an achievement's reward from the server and brings the client up to date with the answer.
 * acquireRewards starts requestToServer on this object. requestToServer posts the achievement id
 * through the VoltConnect on the same GameObject, then either shows an error popup or applies the
 * result in order. First updateCache folds the gained cards, money, gacha points, stones and items
 * into GameDataCache, then setData fills and opens the reward window, and finally the list is
 * rebuilt for the current tab. isSettingData lets only one request run at a time.
 */
using System.Collections;
using UnityEngine;

public class AchievementAquireConnector : SingletonMonoBehaviour<AchievementAquireConnector>
{
	/// <summary>
	/// Waits until the window has built its icons before playing the popup, and resets tweenFactor
	/// to 0 so the tween plays from its start even after an earlier run.
	/// </summary>
	private IEnumerator setData(AchievementInfo item, UIAtlas itemAtlas)
	{
		yield return base.StartCoroutine(this.window.setData(item.rewardList, itemAtlas));
		this.popAcquireReward.tweenFactor = 0f;
		this.popAcquireReward.PlayForward();
		yield break;
	}

	private IEnumerator updateCache(AchievementData updateResult)
	{
		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		if (updateResult.addCardSlots != null)
		{
			MenuCardParam[] addCardSlots = updateResult.addCardSlots;
			foreach (MenuCardParam mcard in addCardSlots)
			{
				GameDataCache.setCardSlotParam(mcard);
				// A card not yet in the picture book gets an entry made from it; a card already
				// there leaves the book as it is.
				if (!GameDataCache.isCardDataInPictureBook(mcard.manageId))
				{
					GameDataCache.setPictureData(mcard.createPictureBookCard(0));
				}
			}
		}
		GameDataCache.addGameMoney(updateResult.addGameMoney);
		hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
		hfScene.setMoney(GameDataCache.GUserStatus.gmoney);
		GameDataCache.GUserStatus.gpoint += updateResult.addGachaPoint;
		GameDataCache.addStoneNum(updateResult.addWallet, false);
		// Redraws the stone count after the wallet increase has been added.
		hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
		if (updateResult.addItemlist != null)
		{
			foreach (ItemInfo item in updateResult.addItemlist)
			{
				// A held item adds the received count to its cached entry, so 3 held plus 2
				// received leaves 5; an unknown manageId is stored as a new entry.
				if (GameDataCache.itemList.ContainsKey(item.manageId))
				{
					ItemInfo itemInfo = GameDataCache.itemList[item.manageId];
					itemInfo.count += item.count;
				}
				else
				{
					GameDataCache.setItemData(item);
				}
			}
		}
		yield break;
	}

	public IEnumerator requestToServer(AchievementInfo item, UIAtlas itemAtlas)
	{
		// Waits frame by frame until an earlier request on this connector has finished, so two
		// taps never share the one connection.
		while (this.isSettingData)
		{
			yield return null;
		}
		this.isSettingData = true;
		// Clears the previous request's state first; URL, parameter and JSON mode must be set
		// before start.
		this.connect.dispose();
		this.connect.setURL("https://api.game.example/app/api/achievement/acquire_reward");
		this.connect.setParam(0, "achievement_id", item.achievementId.ToString());
		this.connect.setJsonPost(false);
		this.connect.start<AchievementData>();
		yield return base.StartCoroutine(this.connect.waitResult());
		AchievementData result = this.connect.getResult<AchievementData>();
		// A null result, a missing oneTimeList or isOutOfRange counts as failure; isOutOfRange
		// picks the first message and every other failure the second.
		if (result == null || result.oneTimeList == null || result.isOutOfRange)
		{
			if (result != null && result.isOutOfRange)
			{
				this.popErrorText.text = "所持上限を越えているため\n受け取れません";
			}
			else
			{
				this.popErrorText.text = "任務報酬の受け取り期限が過ぎたため\n報酬を受け取れません";
			}
			this.popError.PlayForward();
		}
		else
		{
			// Cache first, then the reward window; AchievementScene.Data is replaced with the
			// returned data before the list is rebuilt from it.
			yield return base.StartCoroutine(this.updateCache(result));
			yield return base.StartCoroutine(this.setData(item, itemAtlas));
			AchievementScene.Data = result;
			yield return base.StartCoroutine(this.achievementList.refresh(selectedList(result)));
		}
		// Cleared on both the failure and success paths, so waiting requests can continue.
		this.isSettingData = false;
		yield break;
	}

	/// <summary>
	/// The list of the selected tab (AchievementScene.State).
	/// </summary>
	public static AchievementInfo[] selectedList(AchievementData result)
	{
		// Starts empty, so a tab state other than the three handled returns an empty array.
		AchievementInfo[] targetList = new AchievementInfo[0];
		switch (AchievementScene.State)
		{
		case AchievementScene.LAST_SELECTED.ONE_TIME:
			targetList = ((result.oneTimeList == null) ? new AchievementInfo[0] : result.oneTimeList);
			break;
		case AchievementScene.LAST_SELECTED.SHORT_TERM:
			targetList = ((result.dailyList == null) ? new AchievementInfo[0] : result.dailyList);
			break;
		case AchievementScene.LAST_SELECTED.LONG_TERM:
		{
			// LONG_TERM joins weekly then monthly entries. With 2 weekly and 3 monthly, indices 0
			// and 1 hold the weekly ones and 2 to 4 hold monthly 0 to 2. A missing list counts as
			// length 0.
			int weeklyCount = (result.weeklyList != null) ? result.weeklyList.Length : 0;
			int monthlyCount = (result.monthlyList != null) ? result.monthlyList.Length : 0;
			targetList = new AchievementInfo[weeklyCount + monthlyCount];
			int i = 0;
			while (i < weeklyCount)
			{
				targetList[i] = result.weeklyList[i];
				i++;
			}
			while (i < weeklyCount + monthlyCount)
			{
				targetList[i] = result.monthlyList[i - weeklyCount];
				i++;
			}
			break;
		}
		}
		return targetList;
	}

	public void acquireRewards(AchievementInfo item, UIAtlas itemAtlas)
	{
		// Runs the request on this connector, so it keeps going even if the clicked list row is
		// deactivated while the list is rebuilt.
		base.StartCoroutine(this.requestToServer(item, itemAtlas));
	}

	private void OnEnable()
	{
		// Sets both popups back to their start, so they are hidden each time this object is
		// enabled.
		this.popError.PlayReverse();
		this.popAcquireReward.PlayReverse();
	}

	private void Awake()
	{
		// Reuses a VoltConnect already on this GameObject and adds one only when none exists.
		this.connect = base.GetComponent<VoltConnect>();
		if (this.connect == null) this.connect = base.gameObject.AddComponent<VoltConnect>();
	}

	[SerializeField]
	private UILabel popErrorText;

	[SerializeField]
	private UITweener popError;

	[SerializeField]
	private UITweener popAcquireReward;

	[SerializeField]
	private AchievementAquireRewardWindow window;

	[SerializeField]
	private AchievementList achievementList;

	private VoltConnect connect;

	private bool isSettingData;
}
