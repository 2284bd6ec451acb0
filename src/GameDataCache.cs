/*
 * Holds the client's game state in process-wide static collections and fields: card master data,
 * owned cards, decks, quests and stages, items and materials, shops, gacha, recipes, events and
 * user status. Screens store server data through set methods that insert or replace by id. Most
 * getters return null, 0 or an empty value on a miss rather than throwing. The current deck type
 * is kept in PlayerPrefs, and the asset and voice load lists are kept in LocalCache under a
 * device-prefixed key. Missing card masters are fetched through a lazily created
 * DataCacheConnector coroutine. Server status bits accumulate until read, and one bit wipes the
 * cache through cleanAll and queues the Start scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// ====================================================================•
// ゲーム内データキャッシュクラス
// ====================================================================•
public class GameDataCache
{
	/// <summary>
	/// Fallback that CurrentDeckType returns when PlayerPrefs holds no value under the
	/// CURRENT_DECK_TYPE key.
	/// </summary>
	public const int DECK_TYPE_DEFAULT = 10;
	/// <summary>
	/// Every get and set goes straight to PlayerPrefs, so this class keeps no in-memory copy of the
	/// deck type.
	/// </summary>
	public static int CurrentDeckType
	{
		get { return PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.CURRENT_DECK_TYPE.ToString(), DECK_TYPE_DEFAULT); }
		set { PlayerPrefs.SetInt(AppDefine.PLAYERPREFS_KEYS.CURRENT_DECK_TYPE.ToString(), value); }
	}

	// 同期コントローラ
	public static DataCacheConnector cacheConnector = null;
	public static bool isEnablePreLoad = true;
	public static bool isCheckClosed = false;

	/// <summary>
	/// Collects the instance_id of every occupied slot (status nonzero) across all decks. The
	/// HashSet drops duplicates, so a card placed in two decks appears once. An empty deckList
	/// gives an empty set.
	/// </summary>
	public static HashSet<ulong> getDeckFlag()
	{
		//	全デッキのスロットのinstance_idを返す
		HashSet<ulong> idList = new HashSet<ulong>();
		var it = deckList.GetEnumerator();
		while (it.MoveNext())
		{
			foreach (var slot in it.Current.Value.slots)
			{
				if (slot.status != 0)
				{
					idList.Add(slot.instance_id);
				}
			}
		}
		return idList;
	}

	// ------------------------------------------------------------------•
	public static IEnumerator getMasterDataByManageId(ulong manageId, Action<CardMasterParams> callback)
	{
		// Coroutine: it must be driven by StartCoroutine or yielded from another coroutine. On a
		// cache hit it completes without waiting. Keys are the decimal string of manageId.
		CardMasterParams ret = null;
		string keystr = manageId.ToString();
		if (cardMaster.ContainsKey(keystr) && cardMaster[keystr] != null)
		{
			ret = cardMaster[keystr];
		}
		else
		{
			// On a miss it waits for the connector's server request and keeps the response as a
			// fallback. If cardMaster holds the key once the request finishes, that entry replaces
			// the response. Otherwise a warning is logged and the response is passed on as it is,
			// which may be null.
			yield return getCacheConnector.StartCoroutine(getCacheConnector.apiGetMasterDataByManageId(manageId, delegate (CardMasterParams responce)
			{
				ret = responce;
			}));

			if (cardMaster.ContainsKey(keystr) && cardMaster[keystr] != null)
			{
				ret = cardMaster[keystr];
			}
			else
			{
				MBEDebug.LogWarning("get from server error: " + keystr);
			}
		}
		// The callback runs exactly once on every path, with null when nothing was found.
		callback(ret);
		yield break;
	}
	/// <summary>
	/// Synchronous, cache-only variant that never contacts the server. It returns null when the key
	/// is absent or maps to null.
	/// </summary>
	public static CardMasterParams getLocalMasterDataByManageId(ulong manageId)
	{
		CardMasterParams ret = null;
		string keystr = manageId.ToString();
		if (cardMaster.ContainsKey(keystr) && cardMaster[keystr] != null)
		{
			ret = cardMaster[keystr];
		}
		return ret;
	}

	// ------------------------------------------------------------------•
	// 同期コントローラの取得
	public static DataCacheConnector getCacheConnector
	{
		// The first access, or the first access after removeConnector, creates a new GameObject
		// named "CacheConnector" with a DataCacheConnector component. Later reads return that same
		// component.
		get
		{
			if (cacheConnector == null)
			{
				GameObject obj = new GameObject("CacheConnector");
				cacheConnector = obj.AddComponent<DataCacheConnector>();
			}
			return cacheConnector;
		}
	}

	// ------------------------------------------------------------------•
	// 保存用キー作成
	public static string createKey(string key)
	{
		// Prefixes the device id so saved entries are kept apart per device id. For example,
		// "voiceLoadList" becomes the device id, an underscore, then "voiceLoadList".
		return Account.Instance.getDeviceId() + "_" + key;
	}

	// 同期コントローラの破棄
	public static void removeConnector()
	{
		// Destroys the connector component and clears the reference, so the next getCacheConnector
		// access builds a fresh one.
		GameObject.Destroy(cacheConnector);
		cacheConnector = null;
	}

	// 不足しているデータのフラグ
	public static ulong getShortageInfo()
	{
		// Builds a bitmask of missing core data. Each null or empty store ORs in its own bit and
		// logs the matching AppDefine name, so a result of 0 means every checked store is present.
		ulong flag = 0;
		if (GUserStatus == null)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_USER_DATA");
			flag |= 1ul;
		}
		if (AppInfo == null)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_MAIN_APPINFO");
			flag |= 2097152ul;
		}
		// A dictionary with zero entries counts as missing, the same as null.
		if (deckList == null || deckList.Count <= 0)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_DECKLIST");
			flag |= 128ul;
		}
		if (cardInventorySlots == null || cardInventorySlots.Count <= 0)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_CARD_INVENTORY");
			flag |= 8ul;
		}
		if (homeData == null)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_HOME_DATA");
			flag |= 65536ul;
		}
		if (hfData == null)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_HEADERFOOTER_DATA");
			flag |= 131072ul;
		}
		if (cardMaster == null || cardMaster.Count <= 0)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_CARD_MASTER_LIST");
			flag |= 262144ul;
		}
		return flag;
	}

	/// <summary>
	/// Applies the same scheme to the shop list alone and returns 0 when at least one shop is
	/// cached.
	/// </summary>
	public static ulong getShortageShopInfo()
	{
		ulong flag = 0;
		if (shopInfoList == null || shopInfoList.Count <= 0)
		{
			MBEDebug.LogError("AppDefine.MULTI_API_BIT_SHOP");
			flag |= 16ul;
		}
		return flag;
	}

	// 全データの破棄
	public static void cleanAll()
	{
		// Reference fields become null and collections are emptied in place, so code holding one
		// of these collections sees it empty. Only the stores named below are reset. The voice and
		// asset lists are cleared in memory only. Their saved copies stay in LocalCache and are
		// read back by the load methods, which only load into an empty list.
		MBEDebug.LogWarning("### GameDataCache.cleanAll");
		appInfo = null;
		lbSubList.Clear();
		cardMaster.Clear();
		cardInventorySlots.Clear();
		deckList.Clear();
		rankMasterList.Clear();
		recipeContainer.Clear();
		evolutionMaterialList.Clear();
		normalQuestParamList.Clear();
		eventQuestParamList.Clear();
		questStageParamList.Clear();
		activeUserList.Clear();
		navigateTextList.Clear();
		itemList.Clear();
		materialItemList.Clear();
		materialMasterList.Clear();
		laboShopList.Clear();
		gachaInfoList.Clear();
		gachaStepupInfoList.Clear();
		shopInfoList.Clear();
		pictureBook.Clear();
		gameUserStatus = null;
		voiceLoadList.Clear();
		loadAssetList.Clear();
		startData = null;
		supportData = null;
		hfData = null;
		homeData = null;
		mailList = null;
		friendRequestList = null;
		versiondata = null;
		loginBonusData = null;
		pointEvent.Clear();
		pointEventReward.Clear();
		pointEventRanking.Clear();
		pointEventRankingTop.Clear();
		pointEventRankingFriend.Clear();
		pointEventRankingStatus = 0;
	}

	// Server status bits that a screen clears once it has acted on them (bit 30 is set on login).
	public static class SERVER_ACTION_TYPE
	{
		public const ulong LOGIN_BONUS_ACTION = 1ul << 30;
	}

	/// <summary>
	/// Clears only the given bits from the pending status and leaves the rest. For example, passing
	/// SERVER_ACTION_TYPE.LOGIN_BONUS_ACTION drops just that bit, whereas reading ServerStatus
	/// clears every bit.
	/// </summary>
	public static void unsetServerStatus(ulong unsetFlag)
	{
		MBEDebug.LogWarning("■unsetServerStatus" + unsetFlag);
		serverStatus &= ~unsetFlag;
	}

	// ------------------------------------------------------------------•
	// ロード済みアセット
	public static void clearAssetLoadData()
	{
		loadAssetList.Clear();
	}

	/// <summary>
	/// Upsert: the version recorded for an asset key overwrites any earlier version.
	/// </summary>
	public static void setAssetLoadData(string key, int value)
	{
		if (loadAssetList.ContainsKey(key))
		{
			loadAssetList[key] = value;
		}
		else
		{
			loadAssetList.Add(key, value);
		}
	}

	public static int getAssetLoadListCount()
	{
		return loadAssetList.Count;
	}

	/// <summary>
	/// An unknown asset key reads as version 0, so a version comparison treats a never-loaded asset
	/// as version 0.
	/// </summary>
	public static int getAssetVersionByCache(string key)
	{
		int version = 0;
		if (loadAssetList.ContainsKey(key))
		{
			version = loadAssetList[key];
		}
		return version;
	}

	public static void loadAssetLoadList()
	{
		// Reads from LocalCache only while the in-memory list is empty, so a populated list is
		// never overwritten by the saved copy.
		if (loadAssetList.Count <= 0)
		{
			object obj = LocalCache.getInstance.loadDeserializeObject(createKey("loadAssetList"), false);
			if (obj != null)
			{
				LC_LoadAssetVersionList list = obj as LC_LoadAssetVersionList;
				if (list != null)
				{
					// The deserialized object must be an LC_LoadAssetVersionList; any other type
					// leaves the list empty.
					loadAssetList = list.back();
				}
			}
		}
	}

	public static void saveAssetLoadList()
	{
		// Writes nothing when the list is empty, so clearing memory through cleanAll does not
		// overwrite the saved copy.
		if (loadAssetList.Count > 0)
		{
			MBEDebug.Log("■call savePersistentSerializeObject : loadAssetList");
			LC_LoadAssetVersionList list = new LC_LoadAssetVersionList();
			list.copy(loadAssetList);
			LocalCache.getInstance.saveSerializeObject(createKey("loadAssetList"), list, false);
			for (int i = 0; i < list.versionData.Length; i++)
			{
				list.versionData[i] = null;
			}
			list.versionData = null;
			list = null;
		}
	}

	// ------------------------------------------------------------------•
	// ロード済みボイス
	public static void setVoiceLoadData(string key, string value)
	{
		// Each key holds a list of distinct values. Adding a value already recorded for the key
		// changes nothing, and a new key starts a one-element list.
		if (voiceLoadList.ContainsKey(key))
		{
			if (!voiceLoadList[key].Contains(value))
			{
				voiceLoadList[key].Add(value);
			}
		}
		else
		{
			List<string> list = new List<string>();
			list.Add(value);
			voiceLoadList.Add(key, list);
		}
	}

	public static int getVoiceLoadListCount()
	{
		return voiceLoadList.Count;
	}

	/// <summary>
	/// Checks only that the key has an entry, whatever values were recorded; checkVoiceLoad tests
	/// one specific value.
	/// </summary>
	public static bool checkLodedVoice(string name)
	{
		return voiceLoadList.ContainsKey(name);
	}

	public static void loadVoiceLoadList()
	{
		// Like the asset list, this loads only into an empty in-memory list and replaces the
		// dictionary with the one rebuilt by back().
		if (voiceLoadList.Count <= 0)
		{
			MBEDebug.Log("■call loadDeserializeObject : loadVoiceLoadList");
			object obj = LocalCache.getInstance.loadDeserializeObject(createKey("voiceLoadList"), false);
			if (obj != null)
			{
				LC_LoadVoiceVersionList list = obj as LC_LoadVoiceVersionList;
				if (list != null)
				{
					voiceLoadList = list.back();
				}
			}
		}
	}

	public static void saveVoiceLoadList()
	{
		// An empty list is never saved, so the stored copy survives an in-memory clear.
		if (voiceLoadList.Count > 0)
		{
			MBEDebug.Log("■call saveSerializeObject : voiceLoadList");
			LC_LoadVoiceVersionList list = new LC_LoadVoiceVersionList();
			list.copy(voiceLoadList);
			LocalCache.getInstance.saveSerializeObject(createKey("voiceLoadList"), list, false);
		}
	}

	public static bool checkVoiceLoad(string key, string value)
	{
		if (voiceLoadList.ContainsKey(key) && voiceLoadList[key].Contains(value))
		{
			return true;
		}
		return false;
	}

	// ------------------------------------------------------------------•
	public static void setLimitBleakSubList(LimitBreakSubList[] lbList)
	{
		// The first write wins: an mid already present keeps its list, and later entries for it
		// are ignored. A null array throws.
		foreach (LimitBreakSubList sub in lbList)
		{
			if (!lbSubList.ContainsKey(sub.mid))
			{
				lbSubList.Add(sub.mid, sub.list);
			}
		}
	}

	// ------------------------------------------------------------------•
	// 石の消費（無償分から先に消費）
	public static void subStoneNum(int subValue)
	{
		// Spends free stones before paid ones. With freeRmoney 50, payRmoney 100 and subValue 80,
		// free drops to 0, rest becomes 30 and paid becomes 70. With free 50 and subValue 20, free
		// becomes 30 and paid is untouched.
		int rest = subValue;
		if (gameUserStatus == null)
		{
			return;
		}
		if (subValue <= 0)
		{
			MBEDebug.LogWarning("subValue < 0");
			return;
		}
		if (gameUserStatus.freeRmoney > 0)
		{
			if (gameUserStatus.freeRmoney < subValue)
			{
				rest -= gameUserStatus.freeRmoney;
				gameUserStatus.freeRmoney = 0;
			}
			else
			{
				gameUserStatus.freeRmoney = gameUserStatus.freeRmoney - rest;
				rest = 0;
			}
		}
		if (rest > 0)
		{
			// The paid balance is clamped at 0, so a charge larger than both balances together
			// leaves both at 0.
			gameUserStatus.payRmoney = gameUserStatus.payRmoney - rest;
			if (gameUserStatus.payRmoney < 0)
			{
				gameUserStatus.payRmoney = 0;
			}
		}
	}

	/// <summary>
	/// Total stones are paid plus free, and 0 when no user status is set.
	/// </summary>
	public static int getStoneNum()
	{
		int num = 0;
		if (gameUserStatus != null)
		{
			num = gameUserStatus.payRmoney + gameUserStatus.freeRmoney;
		}
		return num;
	}

	/// <summary>
	/// isRealMoney chooses the paid balance, otherwise the free one. Zero or negative amounts only
	/// log a warning and change nothing.
	/// </summary>
	public static void addStoneNum(int addValue, bool isRealMoney = false)
	{
		if (gameUserStatus == null)
		{
			return;
		}
		if (addValue <= 0)
		{
			MBEDebug.LogWarning("addValue < 0");
		}
		else if (isRealMoney)
		{
			gameUserStatus.payRmoney += addValue;
		}
		else
		{
			gameUserStatus.freeRmoney += addValue;
		}
	}

	/// <summary>
	/// Overwrites gmoney with the given amount. A value of 0 or less only logs a warning and leaves
	/// gmoney unchanged.
	/// </summary>
	public static void setGameMoney(int money)
	{
		if (gameUserStatus == null)
		{
			return;
		}
		if (money <= 0)
		{
			MBEDebug.LogWarning("addValue < 0");
		}
		else
		{
			gameUserStatus.gmoney = money;
		}
	}

	/// <summary>
	/// Adds to gmoney. Non-positive amounts are rejected the same way as in setGameMoney.
	/// </summary>
	public static void addGameMoney(int money)
	{
		if (gameUserStatus == null)
		{
			return;
		}
		if (money <= 0)
		{
			MBEDebug.LogWarning("addValue < 0");
		}
		else
		{
			gameUserStatus.gmoney += money;
		}
	}

	/// <summary>
	/// Raises inventoryMaxSlot by addValue. Nothing happens without a user status or for a
	/// non-positive value.
	/// </summary>
	public static void extensionInventory(int addValue)
	{
		if (gameUserStatus == null)
		{
			return;
		}
		if (addValue <= 0)
		{
			MBEDebug.LogWarning("addValue < 0");
		}
		else
		{
			gameUserStatus.inventoryMaxSlot += addValue;
		}
	}

	// ------------------------------------------------------------------•
	// カード関連
	public static RankMaster[] getRankMasterByRankManageId(uint mRankId)
	{
		// The uint argument widens to the dictionary's ulong key. The result is null when no rank
		// list is cached for it.
		if (rankMasterList.ContainsKey(mRankId))
		{
			return rankMasterList[mRankId];
		}
		return null;
	}

	public static MenuCardParam getMenuCardParamByInstanceId(ulong instanceId)
	{
		if (cardInventorySlots.ContainsKey(instanceId))
		{
			return cardInventorySlots[instanceId];
		}
		return null;
	}

	/// <summary>
	/// Upsert keyed by param.instanceId. It stores the passed object itself, so an earlier object
	/// for the same card is no longer reachable from the cache.
	/// </summary>
	public static void setCardSlotParam(MenuCardParam param)
	{
		if (cardInventorySlots.ContainsKey(param.instanceId))
		{
			cardInventorySlots[param.instanceId] = param;
		}
		else
		{
			cardInventorySlots.Add(param.instanceId, param);
		}
	}

	/// <summary>
	/// Changes the cached object in place; unknown instance ids are ignored.
	/// </summary>
	public static void changeCardSlotNewGetFlag(ulong instanceId, uint newGetStatus)
	{
		if (cardInventorySlots.ContainsKey(instanceId))
		{
			cardInventorySlots[instanceId].new_status = newGetStatus;
		}
	}

	/// <summary>
	/// Changes the cached object in place; an unknown instance id is ignored rather than added.
	/// </summary>
	public static void changeCardSlotProtection(ulong instanceId, int lockState)
	{
		if (cardInventorySlots.ContainsKey(instanceId))
		{
			cardInventorySlots[instanceId].lock_status = lockState;
		}
	}

	/// <summary>
	/// Returns 0 for an unknown card, the same value as a card whose lock_status is 0.
	/// </summary>
	public static int getCardSlotProtection(ulong instanceId)
	{
		int lockState = 0;
		if (cardInventorySlots.ContainsKey(instanceId))
		{
			lockState = cardInventorySlots[instanceId].lock_status;
		}
		return lockState;
	}

	public static void deleteCardSlotParamByInstanceId(ulong instanceId)
	{
		if (cardInventorySlots.ContainsKey(instanceId))
		{
			cardInventorySlots.Remove(instanceId);
		}
	}

	/// <summary>
	/// Replaces any earlier text list stored under the same name.
	/// </summary>
	public static void setNavigateText(string name, string[] textList)
	{
		if (!navigateTextList.ContainsKey(name))
		{
			navigateTextList.Add(name, textList);
		}
		else
		{
			navigateTextList[name] = textList;
		}
	}

	// ------------------------------------------------------------------•
	// クエスト関連
	public static void setQuest(QuestParams qParam, bool isSortNoUpdate = false)
	{
		// Routes by questType: 0 goes to the normal list and 1 to the event list. Any other type
		// is not stored anywhere.
		if (qParam.questType == 0)
		{
			setNormalQuest(qParam, isSortNoUpdate);
		}
		else if (qParam.questType == 1)
		{
			setEventQuest(qParam, isSortNoUpdate);
		}
	}

	public static void setNormalQuest(QuestParams qParam, bool isSortNoUpdate = false)
	{
		// With isSortNoUpdate, a quest new to the list gets sortNo equal to the current count plus
		// one, so with 3 quests cached it gets 4. A quest already cached keeps its previous sortNo
		// instead of the incoming one.
		if (isSortNoUpdate)
		{
			if (!normalQuestParamList.ContainsKey(qParam.questId))
			{
				qParam.sortNo = normalQuestParamList.Count + 1;
			}
			else
			{
				qParam.sortNo = normalQuestParamList[qParam.questId].sortNo;
			}
		}
		// Stores the passed object itself, replacing any earlier entry with the same questId.
		if (!normalQuestParamList.ContainsKey(qParam.questId))
		{
			normalQuestParamList.Add(qParam.questId, qParam);
		}
		else
		{
			normalQuestParamList[qParam.questId] = qParam;
		}
	}

	/// <summary>
	/// Returns an empty string when the quest is in neither quest list.
	/// </summary>
	public static string getCurrentQuestName(QuestManager.staticQuestData qData)
	{
		string name = string.Empty;
		QuestParams param = getCurrentQuestParams(qData);
		if (param != null)
		{
			name = param.name;
		}
		return name;
	}

	/// <summary>
	/// Drops both quest lists; stage data in questStageParamList is kept.
	/// </summary>
	public static void clearQuest()
	{
		MBEDebug.LogWarning("## clearQuest");
		normalQuestParamList.Clear();
		eventQuestParamList.Clear();
	}

	/// <summary>
	/// A missing quest or stage makes getQuestStageParams log an error, and an empty string is
	/// returned.
	/// </summary>
	public static string getCurrentQuestStageName(QuestManager.staticQuestData qData)
	{
		string name = string.Empty;
		QuestStageParams stage = getQuestStageParams(qData.questId, qData.stageId);
		if (stage != null)
		{
			name = stage.name;
		}
		return name;
	}

	/// <summary>
	/// Mirrors setNormalQuest, with its own sortNo numbering for event quests.
	/// </summary>
	public static void setEventQuest(QuestParams qParam, bool isSortNoUpdate = false)
	{
		if (isSortNoUpdate)
		{
			if (!eventQuestParamList.ContainsKey(qParam.questId))
			{
				qParam.sortNo = eventQuestParamList.Count + 1;
			}
			else
			{
				qParam.sortNo = eventQuestParamList[qParam.questId].sortNo;
			}
		}
		if (!eventQuestParamList.ContainsKey(qParam.questId))
		{
			eventQuestParamList.Add(qParam.questId, qParam);
		}
		else
		{
			eventQuestParamList[qParam.questId] = qParam;
		}
	}

	// 期限切れのクエストがあるか
	public static bool checkQuestTimeout()
	{
		// Stops at the first expired quest. Event quests are checked only when no normal quest has
		// expired.
		bool isTimeout = false;
		foreach (var qp in normalQuestParamList)
		{
			isTimeout = checkTimeoutOne(qp.Value);
			if (isTimeout)
			{
				break;
			}
		}
		if (!isTimeout)
		{
			foreach (var qp in eventQuestParamList)
			{
				isTimeout = checkTimeoutOne(qp.Value);
				if (isTimeout)
				{
					break;
				}
			}
		}
		return isTimeout;
	}

	/// <summary>
	/// A quest is exempt when its status is 1 or it still needs tickets (ticketLockCount above 0).
	/// A limit or campaign_limit of 0 or less sets no deadline. Otherwise the quest has expired
	/// once that deadline is at or before the current Unix time; limit 1000 at time 1000 gives
	/// remain 0, which counts as expired.
	/// </summary>
	private static bool checkTimeoutOne(QuestParams p)
	{
		bool isTimeout = false;
		long remain = 0;
		if (p.status != 1 && p.ticketLockCount <= 0)
		{
			if (p.limit > 0)
			{
				remain = p.limit - UnixTime.getUnixTime(DateTime.Now);
				if (remain <= 0)
				{
					isTimeout = true;
				}
			}
			if (p.campaign_limit > 0)
			{
				remain = p.campaign_limit - UnixTime.getUnixTime(DateTime.Now);
				if (remain <= 0)
				{
					isTimeout = true;
				}
			}
		}
		return isTimeout;
	}

	/// <summary>
	/// Builds the key "type_value" from the stage's tied condition type and value, then returns the
	/// first status in that list whose characterId matches. It returns null if the stage, the key
	/// or the character is missing.
	/// </summary>
	public static ActiveUserStatus getActiveUserStatus(ulong questId, ulong stageId, ulong characterId)
	{
		ActiveUserStatus ret = null;
		QuestStageParams stage = getQuestStageParams(questId, stageId);
		if (stage != null)
		{
			string key = stage.TiedConditionsType + "_" + stage.TiedConditionsValue;
			if (activeUserList.ContainsKey(key))
			{
				foreach (ActiveUserStatus status in activeUserList[key])
				{
					if (characterId == status.characterId)
					{
						ret = status;
						break;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Creates the per-quest stage dictionary on first use, then upserts the stage by stageId.
	/// </summary>
	public static void setQuestStage(QuestStageParams stage)
	{
		if (!questStageParamList.ContainsKey(stage.questId))
		{
			questStageParamList[stage.questId] = new Dictionary<ulong, QuestStageParams>();
		}
		if (!questStageParamList[stage.questId].ContainsKey(stage.stageId))
		{
			questStageParamList[stage.questId].Add(stage.stageId, stage);
		}
		else
		{
			questStageParamList[stage.questId][stage.stageId] = stage;
		}
	}

	/// <summary>
	/// Two-level lookup that returns null on a miss. Each missing level logs its own error, so
	/// probing for a stage that may not exist still produces error logs.
	/// </summary>
	public static QuestStageParams getQuestStageParams(ulong questId, ulong stageId)
	{
		QuestStageParams ret = null;
		if (questStageParamList.ContainsKey(questId))
		{
			if (questStageParamList[questId].ContainsKey(stageId))
			{
				ret = questStageParamList[questId][stageId];
			}
			else
			{
				MBEDebug.LogError("getQuestStageParams: stage id is not found!!:" + stageId);
			}
		}
		else
		{
			MBEDebug.LogError("getQuestStageParams: quest id is not found!!:" + questId);
		}
		return ret;
	}

	public static QuestStageParams getCurrentQuestStage(QuestManager.staticQuestData qData)
	{
		return getQuestStageParams(qData.questId, qData.stageId);
	}

	/// <summary>
	/// Copies one quest's stages into a new list, so sorting never reorders the cache. The default
	/// order is descending by sortNo, and isAsc gives ascending. An unknown quest gives an empty
	/// list.
	/// </summary>
	public static List<QuestStageParams> getQusetStageList(ulong questId, bool isAsc = false)
	{
		List<QuestStageParams> list = new List<QuestStageParams>();
		if (questStageParamList.ContainsKey(questId))
		{
			foreach (var sp in questStageParamList[questId])
			{
				list.Add(sp.Value);
			}
		}
		if (!isAsc)
		{
			// Subtraction comparator: sortNo 5 against 2 gives 3, which puts 5 first.
			list.Sort((a, b) => b.sortNo - a.sortNo);
		}
		else
		{
			list.Sort((a, b) => a.sortNo - b.sortNo);
		}
		return list;
	}

	public static bool isQuestStageExist(ulong questId)
	{
		if (questStageParamList.ContainsKey(questId))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when the stage is not cached.
	/// </summary>
	public static int getCurrentQuestStageUseStamina(QuestManager.staticQuestData qData)
	{
		int stamina = 0;
		QuestStageParams stage = getQuestStageParams(qData.questId, qData.stageId);
		if (stage != null)
		{
			stamina = stage.useStamina;
		}
		return stamina;
	}

	/// <summary>
	/// Returns the number of tickets the quest still needs to unlock, or 0 when it has no lock or
	/// is unknown.
	/// </summary>
	public static int checkUseTicket(QuestManager.staticQuestData qData)
	{
		int count = 0;
		QuestParams param = getCurrentQuestParams(qData);
		if (param != null && param.ticketLockCount > 0)
		{
			count = param.ticketLockCount;
		}
		return count;
	}

	/// <summary>
	/// Walks each normal quest's stages in ascending sortNo and overwrites name with every stage
	/// whose status is 2 or more. The result is the last such stage of the last quest visited in
	/// dictionary order. It is empty when no stage qualifies.
	/// </summary>
	public static string getLastStageName()
	{
		string name = string.Empty;
		foreach (var qp in normalQuestParamList)
		{
			List<QuestStageParams> stageList = getQusetStageList(qp.Value.questId, true);
			if (stageList.Count > 0)
			{
				foreach (QuestStageParams stage in stageList)
				{
					if (stage.status >= 2)
					{
						name = stage.name;
					}
				}
			}
		}
		return name;
	}

	/// <summary>
	/// Normal quests take precedence: if an id exists in both lists, the normal entry is returned.
	/// </summary>
	public static QuestParams getCurrentQuestParams(QuestManager.staticQuestData qData)
	{
		QuestParams ret = null;
		if (normalQuestParamList.ContainsKey(qData.questId))
		{
			ret = normalQuestParamList[qData.questId];
		}
		else if (eventQuestParamList.ContainsKey(qData.questId))
		{
			ret = eventQuestParamList[qData.questId];
		}
		return ret;
	}

	public static QuestParams getQuestParams(ulong questId)
	{
		QuestParams ret = null;
		if (normalQuestParamList.ContainsKey(questId))
		{
			ret = normalQuestParamList[questId];
		}
		else if (eventQuestParamList.ContainsKey(questId))
		{
			ret = eventQuestParamList[questId];
		}
		return ret;
	}

	/// <summary>
	/// QuestStageParams.update makes the actual change; nothing happens when the stage is not
	/// cached.
	/// </summary>
	public static void updateCurrentQuestStage(QuestManager.staticQuestData qData, StarConditions updScore, int status)
	{
		QuestStageParams stage = getCurrentQuestStage(qData);
		if (stage != null)
		{
			stage.update(status, updScore);
		}
	}

	/// <summary>
	/// status is overwritten, while stageCount and score grow by the given deltas.
	/// </summary>
	public static void updateCurrentQuestStatus(QuestManager.staticQuestData qData, int status, int addStageCount, int addScore)
	{
		QuestParams param = getCurrentQuestParams(qData);
		if (param != null)
		{
			param.status = status;
			param.stageCount += addStageCount;
			param.score += addScore;
		}
	}

	/// <summary>
	/// Each stage in addList raises stageMax by one on its quest, looked up in the normal list
	/// first and then the event list. A null array does nothing.
	/// </summary>
	public static void updateQuestStageCount(QuestStageParams[] addList)
	{
		QuestParams param = null;
		ulong questId = 0;
		if (addList != null)
		{
			foreach (QuestStageParams stage in addList)
			{
				questId = stage.questId;
				if (normalQuestParamList.ContainsKey(questId))
				{
					param = normalQuestParamList[questId];
				}
				else if (eventQuestParamList.ContainsKey(questId))
				{
					param = eventQuestParamList[questId];
				}
				if (param != null)
				{
					param.stageMax++;
				}
			}
		}
	}

	// ------------------------------------------------------------------•
	// デッキ関連
	public static void setDeck(Deck deck)
	{
		// Upsert keyed by deck.deckType.
		if (deckList.ContainsKey(deck.deckType))
		{
			deckList[deck.deckType] = deck;
		}
		else
		{
			deckList.Add(deck.deckType, deck);
		}
	}

	public static void deleteDeck(int deckType)
	{
		if (deckList.ContainsKey(deckType))
		{
			deckList.Remove(deckType);
		}
	}

	public static Deck getDeckData(int deckType)
	{
		if (deckList.ContainsKey(deckType))
		{
			return deckList[deckType];
		}
		return null;
	}

	/// <summary>
	/// Finds the first slot with the given slot_id and resolves its instance_id in the inventory.
	/// It returns null when the deck, the slot or the card is missing.
	/// </summary>
	public static MenuCardParam getDeckSlotMenuCardParam(int deckType, ulong slotId)
	{
		if (!deckList.ContainsKey(deckType))
		{
			return null;
		}
		foreach (Slot slot in deckList[deckType].slots)
		{
			if (slot.slot_id == slotId)
			{
				return getMenuCardParamByInstanceId(slot.instance_id);
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null, not an empty list, for an unknown deck type. With isGetEmpty every slot adds
	/// an entry, which may be null when its instance_id is not in the inventory. Without it, only
	/// slots with status above 0 are included.
	/// </summary>
	public static List<MenuCardParam> getDeckSlotMenuCardParamList(int deckType, bool isGetEmpty = true)
	{
		if (!deckList.ContainsKey(deckType))
		{
			return null;
		}
		List<MenuCardParam> list = new List<MenuCardParam>();
		foreach (Slot slot in deckList[deckType].slots)
		{
			if (isGetEmpty || slot.status > 0)
			{
				list.Add(getMenuCardParamByInstanceId(slot.instance_id));
			}
		}
		return list;
	}

	/// <summary>
	/// True when any slot in any deck holds this instance_id, whatever that slot's status.
	/// </summary>
	public static bool isDeckSet(ulong instance_id)
	{
		foreach (var deck in deckList)
		{
			foreach (Slot slot in deck.Value.slots)
			{
				if (slot.instance_id == instance_id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Takes only the first occupied slot of each deck, so there is one entry per deck with any
	/// occupied slot. An entry is null when that card is not in the inventory.
	/// </summary>
	public static List<MenuCardParam> getLeaderCardList()
	{
		List<MenuCardParam> list = new List<MenuCardParam>();
		foreach (var deck in deckList)
		{
			foreach (Slot slot in deck.Value.slots)
			{
				if (slot.status > 0)
				{
					list.Add(getMenuCardParamByInstanceId(slot.instance_id));
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Changes only the instance_id of the first slot with slotId; the slot's status is left as it
	/// was.
	/// </summary>
	public static void changeDeckSlotInstance(int deckType, ulong slotId, ulong instanceId)
	{
		if (!deckList.ContainsKey(deckType))
		{
			return;
		}
		for (int i = 0; i < deckList[deckType].slots.Length; i++)
		{
			if (deckList[deckType].slots[i].slot_id == slotId)
			{
				deckList[deckType].slots[i].instance_id = instanceId;
				break;
			}
		}
	}

	// コストオーバーしているデッキタイプ（なければ-1）
	public static int isDeckCostOver()
	{
		// Sums the cost of each deck's occupied slots whose card is in the inventory and compares
		// the sum with gameUserStatus.deckCost. With deckCost 50 and cards costing 20, 25 and 10,
		// the sum 55 exceeds 50 and that deck's type is returned. The first over-cost deck in
		// dictionary order wins.
		int overDeckType = -1;
		if (gameUserStatus == null || deckList.Count <= 0)
		{
			return overDeckType;
		}
		MenuCardParam param = null;
		int cost = 0;
		foreach (var deck in deckList)
		{
			cost = 0;
			foreach (Slot slot in deck.Value.slots)
			{
				if (slot.status > 0)
				{
					param = getMenuCardParamByInstanceId(slot.instance_id);
					if (param != null)
					{
						cost += param.cost;
					}
				}
			}
			if (cost > gameUserStatus.deckCost)
			{
				overDeckType = deck.Value.deckType;
				break;
			}
		}
		return overDeckType;
	}

	// 同じカードを複数セットしているデッキタイプ（なければ-1）
	public static int isDeckSameSet()
	{
		// Duplicates are judged by manageId and the list is reset for each deck. Two copies of the
		// same card in one deck count, but the same card in two different decks does not. The
		// first offending deck type is returned.
		int sameDeckType = -1;
		if (deckList.Count <= 0)
		{
			return sameDeckType;
		}
		List<ulong> manageIdList = new List<ulong>();
		MenuCardParam param = null;
		foreach (var deck in deckList)
		{
			manageIdList.Clear();
			foreach (Slot slot in deck.Value.slots)
			{
				if (slot.status <= 0)
				{
					continue;
				}
				param = getMenuCardParamByInstanceId(slot.instance_id);
				if (param == null)
				{
					continue;
				}
				if (manageIdList.Contains(param.manageId))
				{
					return deck.Value.deckType;
				}
				manageIdList.Add(param.manageId);
			}
		}
		return sameDeckType;
	}

	// ------------------------------------------------------------------•
	// アイテム関連
	public static void setItemData(ItemInfo item)
	{
		// Upsert keyed by manageId.
		if (itemList.ContainsKey(item.manageId))
		{
			itemList[item.manageId] = item;
		}
		else
		{
			itemList.Add(item.manageId, item);
		}
	}

	/// <summary>
	/// Returns 0 when the item is not cached.
	/// </summary>
	public static int getItemCountByItemList(ulong manageId)
	{
		if (itemList.ContainsKey(manageId))
		{
			return itemList[manageId].count;
		}
		return 0;
	}

	/// <summary>
	/// Applies a signed delta and clamps the result at 0, so count 2 with delta -3 gives 0. Unknown
	/// ids are ignored, not added.
	/// </summary>
	public static void updateItemCountByItemList(ulong manageId, int count)
	{
		if (itemList.ContainsKey(manageId))
		{
			itemList[manageId].count += count;
			if (itemList[manageId].count <= 0)
			{
				itemList[manageId].count = 0;
			}
		}
	}

	/// <summary>
	/// True when the tickets held cover the requirement. A quest without a ticket lock, or an
	/// unknown quest, leaves needCount at 0 and always passes. An event entry is considered only
	/// when the id is not in the normal list.
	/// </summary>
	public static bool checkItemCount(QuestManager.staticQuestData qData)
	{
		int needCount = 0;
		ulong ticketId = 0;
		bool isEnough = false;
		if (normalQuestParamList.ContainsKey(qData.questId))
		{
			if (normalQuestParamList[qData.questId].ticketLockCount > 0)
			{
				needCount = normalQuestParamList[qData.questId].ticketLockCount;
				ticketId = normalQuestParamList[qData.questId].ticketId;
			}
		}
		else if (eventQuestParamList.ContainsKey(qData.questId) && eventQuestParamList[qData.questId].ticketLockCount > 0)
		{
			needCount = eventQuestParamList[qData.questId].ticketLockCount;
			ticketId = eventQuestParamList[qData.questId].ticketId;
		}
		int haveCount = getItemCountByItemList(ticketId);
		if (needCount <= haveCount)
		{
			isEnough = true;
		}
		return isEnough;
	}

	/// <summary>
	/// Consumes the unlock tickets. It clears ticketLockCount and starts the play window at now
	/// plus mLimitMinutes times 60 seconds, so 30 minutes sets limit 1800 seconds ahead. Then it
	/// deducts the tickets from the item count. Without a lock, useCount stays 0 and nothing is
	/// subtracted.
	/// </summary>
	public static void updateItemCount(QuestManager.staticQuestData qData)
	{
		int useCount = 0;
		ulong ticketId = 0;
		if (normalQuestParamList.ContainsKey(qData.questId))
		{
			QuestParams param = normalQuestParamList[qData.questId];
			if (param.ticketLockCount > 0)
			{
				useCount = param.ticketLockCount;
				ticketId = param.ticketId;
				param.ticketLockCount = 0;
				// The Unix time is cast to int before the window is added.
				param.limit = (int)UnixTime.getUnixTime(DateTime.Now) + param.mLimitMinutes * 60;
			}
		}
		else if (eventQuestParamList.ContainsKey(qData.questId) && eventQuestParamList[qData.questId].ticketLockCount > 0)
		{
			QuestParams param = eventQuestParamList[qData.questId];
			useCount = param.ticketLockCount;
			ticketId = param.ticketId;
			param.ticketLockCount = 0;
			param.limit = (int)UnixTime.getUnixTime(DateTime.Now) + param.mLimitMinutes * 60;
		}
		updateItemCountByItemList(ticketId, -useCount);
	}

	/// <summary>
	/// Returns the count of the quest's ticket item. Without a ticket lock, ticketId stays 0, and
	/// the lookup returns 0 unless an item with id 0 is cached.
	/// </summary>
	public static int getItemCount(QuestManager.staticQuestData qData)
	{
		ulong ticketId = 0;
		if (normalQuestParamList.ContainsKey(qData.questId))
		{
			if (normalQuestParamList[qData.questId].ticketLockCount > 0)
			{
				ticketId = normalQuestParamList[qData.questId].ticketId;
			}
		}
		else if (eventQuestParamList.ContainsKey(qData.questId) && eventQuestParamList[qData.questId].ticketLockCount > 0)
		{
			ticketId = eventQuestParamList[qData.questId].ticketId;
		}
		return getItemCountByItemList(ticketId);
	}

	// ------------------------------------------------------------------•
	// 素材関連
	public static void setMaterialItem(ItemInfo info)
	{
		// Material master info keyed by manageId; the counts held are stored separately in
		// materialItemList.
		if (materialMasterList.ContainsKey(info.manageId))
		{
			materialMasterList[info.manageId] = info;
		}
		else
		{
			materialMasterList.Add(info.manageId, info);
		}
	}

	public static ItemInfo getMaterialInfo(ulong id)
	{
		if (materialMasterList.ContainsKey(id))
		{
			return materialMasterList[id];
		}
		return null;
	}

	/// <summary>
	/// With isAdd, count is added to an existing entry. A new id always stores count as given,
	/// whatever isAdd is.
	/// </summary>
	public static void setMaterialCount(ulong id, int count, bool isAdd = false)
	{
		if (materialItemList.ContainsKey(id))
		{
			if (isAdd)
			{
				materialItemList[id] += count;
			}
			else
			{
				materialItemList[id] = count;
			}
		}
		else
		{
			materialItemList.Add(id, count);
		}
	}

	/// <summary>
	/// Returns 0 when the material has no recorded count.
	/// </summary>
	public static int getMaterialCount(ulong id)
	{
		if (materialItemList.ContainsKey(id))
		{
			return materialItemList[id];
		}
		return 0;
	}

	// ------------------------------------------------------------------•
	// ラボ関連
	public static void setLaboData(LaboData data)
	{
		// Upsert keyed by data.shopId.
		if (laboShopList.ContainsKey(data.shopId))
		{
			laboShopList[data.shopId] = data;
		}
		else
		{
			laboShopList.Add(data.shopId, data);
		}
	}

	/// <summary>
	/// Sets the stock of the first product with productId. It returns false when the shop or the
	/// product is missing.
	/// </summary>
	public static bool updateLaboProductStockCount(ulong shopId, ulong productId, int count)
	{
		if (!laboShopList.ContainsKey(shopId))
		{
			return false;
		}
		bool isUpdated = false;
		foreach (LaboProduct product in laboShopList[shopId].productList)
		{
			if (product.productId == productId)
			{
				product.stockCount = count;
				isUpdated = true;
				break;
			}
		}
		return isUpdated;
	}

	public static LaboData getLaboShop(ulong shopId)
	{
		// Reads through the LaboShopList property, which returns the same laboShopList dictionary.
		if (LaboShopList.ContainsKey(shopId))
		{
			return LaboShopList[shopId];
		}
		return null;
	}

	/// <summary>
	/// Every material must be held in at least the required count; needing 3 while holding 2 fails.
	/// A product with a null or empty material list always fails.
	/// </summary>
	public static bool isLaboTradeSuccess(LaboProduct product)
	{
		bool isSuccess = true;
		if (product.MaterialList != null && product.MaterialList.Length > 0)
		{
			foreach (LaboMaterial material in product.MaterialList)
			{
				int haveCount = getMaterialCount(material.materialId);
				if (haveCount < material.count)
				{
					isSuccess = false;
					break;
				}
			}
			// The stock test is ANDed after the material loop: the product must still have stock,
			// or have stockType 0.
			isSuccess &= product.stockCount > 0 || product.stockType == 0;
		}
		else
		{
			isSuccess = false;
			MBEDebug.LogWarning("this product material list null or empty");
		}
		return isSuccess;
	}

	// ------------------------------------------------------------------•
	// ショップ関連
	public static void setShopParam(ShopInfo info)
	{
		// Upsert keyed by shop_id.
		if (shopInfoList.ContainsKey(info.shop_id))
		{
			shopInfoList[info.shop_id] = info;
		}
		else
		{
			shopInfoList.Add(info.shop_id, info);
		}
	}

	/// <summary>
	/// Returns the first shop of the category in dictionary order, or null.
	/// </summary>
	public static ShopInfo getShopByCategory(int category)
	{
		ShopInfo ret = null;
		foreach (var shop in shopInfoList)
		{
			if (shop.Value.category == category)
			{
				ret = shop.Value;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Filters by category and, with isOpen, skips shops whose IsOpen is false. It sorts ascending
	/// by SortNo and reverses the result when isRevers is set. An empty result also clears the
	/// stored shop hash.
	/// </summary>
	public static List<ShopInfo> getShopByCategoryArray(int category, bool isRevers = false, bool isOpen = true)
	{
		List<ShopInfo> list = new List<ShopInfo>();
		foreach (var shop in shopInfoList)
		{
			if (shop.Value.category == category)
			{
				if (isOpen && !shop.Value.IsOpen)
				{
					continue;
				}
				list.Add(shop.Value);
			}
		}
		list.Sort((a, b) => a.SortNo - b.SortNo);
		if (isRevers)
		{
			list.Reverse();
		}
		if (list.Count <= 0)
		{
			shopHashKey = string.Empty;
		}
		return list;
	}

	public static bool isShopCampaignOpen()
	{
		// The list already holds only open category-1 shops, so any shop with ShopType 2 or more
		// makes the result true.
		List<ShopInfo> list = getShopByCategoryArray(1, false, true);
		bool isCampaignOpen = false;
		foreach (ShopInfo shop in list)
		{
			if (shop.ShopType >= 2)
			{
				isCampaignOpen |= shop.IsOpen;
			}
		}
		return isCampaignOpen;
	}

	/// <summary>
	/// Empties shopInfoList through the shopList property and clears ShopHash.
	/// </summary>
	public static void shopDataClear()
	{
		shopList.Clear();
		ShopHash = string.Empty;
	}

	// ------------------------------------------------------------------•
	// ガチャ関連
	public static void setGachaParam(GachaShopInfo info)
	{
		// Upsert keyed by lotteryshop_id.
		if (gachaInfoList.ContainsKey(info.lotteryshop_id))
		{
			gachaInfoList[info.lotteryshop_id] = info;
		}
		else
		{
			gachaInfoList.Add(info.lotteryshop_id, info);
		}
	}

	/// <summary>
	/// Returns the first gacha in dictionary order whose close_time is nonzero and at or before
	/// now. A close_time of 0 never matches.
	/// </summary>
	public static GachaShopInfo getCloseShopInfo()
	{
		GachaShopInfo ret = null;
		long now = UnixTime.getUnixTime(DateTime.Now);
		foreach (var gacha in gachaInfoList)
		{
			if (gacha.Value.close_time != 0 && gacha.Value.close_time <= now)
			{
				ret = gacha.Value;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// There is no break on a match, so the last open gacha of that type in dictionary order is
	/// returned. Types 4 and 13 are skipped while no item named by pmndid is held.
	/// </summary>
	public static GachaShopInfo getShopInfoByType(int type)
	{
		GachaShopInfo ret = null;
		foreach (var gacha in gachaInfoList)
		{
			if (gacha.Value.gacha_type == type && !gacha.Value.is_close)
			{
				if ((gacha.Value.gacha_type == 4 || gacha.Value.gacha_type == 13) && getItemCountByItemList(gacha.Value.pmndid) <= 0)
				{
					continue;
				}
				ret = gacha.Value;
			}
		}
		return ret;
	}

	/// <summary>
	/// Applies the same tests as getShopInfoByType and, for type 9, also requires an open step-up
	/// group. A gacha is added once for each matching entry in typeList, so a repeated type adds
	/// the same gacha again.
	/// </summary>
	public static List<GachaShopInfo> getShopInfoByTypeArray(int[] typeList)
	{
		List<GachaShopInfo> list = new List<GachaShopInfo>();
		foreach (var gacha in gachaInfoList)
		{
			foreach (int type in typeList)
			{
				if (gacha.Value.gacha_type == type && !gacha.Value.is_close)
				{
					if ((gacha.Value.gacha_type == 4 || gacha.Value.gacha_type == 13) && getItemCountByItemList(gacha.Value.pmndid) <= 0)
					{
						// This continue moves on to the next entry in typeList, not to the next
						// gacha.
						continue;
					}
					if (gacha.Value.gacha_type == 9 && !isOpenStepuUpGacha(gacha.Value.gacha_group))
					{
						continue;
					}
					list.Add(gacha.Value);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Upsert keyed by gachaGroup.
	/// </summary>
	public static void setGachaStepupInfo(GachaStepupInfo info)
	{
		if (gachaStepupInfoList.ContainsKey(info.gachaGroup))
		{
			gachaStepupInfoList[info.gachaGroup] = info;
		}
		else
		{
			gachaStepupInfoList.Add(info.gachaGroup, info);
		}
	}

	public static GachaStepupInfo getGachaStepupInfo(int gachaGroup)
	{
		if (gachaStepupInfoList.ContainsKey(gachaGroup))
		{
			return gachaStepupInfoList[gachaGroup];
		}
		return null;
	}

	/// <summary>
	/// A group counts as open only when its step-up info exists and its stepId is nonzero.
	/// </summary>
	public static bool isOpenStepuUpGacha(int gachaGroup)
	{
		GachaStepupInfo info = getGachaStepupInfo(gachaGroup);
		if (info != null)
		{
			return info.stepId != 0;
		}
		return false;
	}

	// ガチャ実行後の消費と終了判定
	public static void updatePayItemCountByShopId(uint shopId, int count)
	{
		// After a pull on shopId, increments lot_count, deducts the cost according to the gacha
		// type, then decides whether to close the gacha.
		int restCount = 0;
		GachaShopInfo info = null;
		foreach (var gacha in gachaInfoList)
		{
			if (gacha.Value.lotteryshop_id == shopId)
			{
				bool isLimitOver = false;
				info = gacha.Value;
				info.lot_count++;
				switch (info.gacha_type)
				{
				case 1:
				case 2:
				case 3:
				case 7:
				case 8:
				case 9:
					// For stone-paid types, subStoneNum spends free stones first, and restCount is
					// the total stones left.
					subStoneNum(count);
					restCount = getStoneNum();
					break;
				case 4:
				case 13:
					// For item-paid types, the count comes off the pmndid item and is clamped at
					// 0.
					updateItemCountByItemList(gacha.Value.pmndid, -count);
					restCount = getItemCountByItemList(gacha.Value.pmndid);
					break;
				case 5:
					// gpoint is reduced and clamped at 0, which requires GUserStatus to be set for
					// this type.
					GUserStatus.gpoint -= count;
					if (GUserStatus.gpoint < 0)
					{
						GUserStatus.gpoint = 0;
					}
					restCount = GUserStatus.gpoint;
					break;
				}
				// A limit_count of 0 means no pull limit. With limit_count 3 and lot_count 2
				// before the pull, lot_count becomes 3 and the limit is reached.
				if (info.limit_count != 0 && info.lot_count >= info.limit_count)
				{
					isLimitOver = true;
				}
				// Closing is considered when the balance is used up, open_status is 2 or the limit
				// is reached. Type 6 has no deduction case, so restCount stays 0 and it always
				// gets here. Types 4 and 13 have no case below, so they are never closed here.
				if (restCount <= 0 || info.open_status == 2 || isLimitOver)
				{
					switch (info.gacha_type)
					{
					case 1:
					case 2:
					case 7:
					case 8:
						// For these types an empty balance alone does not close the gacha; only
						// open_status 2 or the limit does.
						if (info.open_status == 2 || isLimitOver)
						{
							info.is_close = true;
							MBEDebug.Log("★is_close★");
						}
						break;
					case 3:
					case 6:
						info.is_close = true;
						MBEDebug.Log("★is_close★");
						break;
					case 9:
						{
							// A step-up gacha also closes once its group's stepId is 0 or less.
							GachaStepupInfo stepup = getGachaStepupInfo(info.gacha_group);
							if (stepup != null && stepup.stepId <= 0)
							{
								info.is_close = true;
							}
							if (info.open_status == 2 || isLimitOver)
							{
								info.is_close = true;
								MBEDebug.Log("★is_close★");
							}
						}
						break;
					}
				}
			}
		}
	}

	// ------------------------------------------------------------------•
	// 進化関連
	public static void setRecipe(RecipeList list)
	{
		// Merges by recipeId into an existing manage_id: a recipe whose id is already stored is
		// skipped, and new ids are appended. A new manage_id takes all given recipes as they are,
		// without checking for duplicates.
		if (recipeContainer.ContainsKey(list.manage_id))
		{
			foreach (Recipe recipe in list.recipeList)
			{
				bool isNew = true;
				foreach (Recipe exist in recipeContainer[list.manage_id])
				{
					if (recipe.recipeId == exist.recipeId)
					{
						isNew = false;
						break;
					}
				}
				if (isNew)
				{
					recipeContainer[list.manage_id].Add(recipe);
				}
			}
		}
		else
		{
			recipeContainer.Add(list.manage_id, new List<Recipe>());
			foreach (Recipe recipe in list.recipeList)
			{
				recipeContainer[list.manage_id].Add(recipe);
			}
		}
	}

	/// <summary>
	/// Upsert keyed by param.manageId.
	/// </summary>
	public static void setEvolutionMaterial(MenuCardParam param)
	{
		if (evolutionMaterialList.ContainsKey(param.manageId))
		{
			evolutionMaterialList[param.manageId] = param;
		}
		else
		{
			evolutionMaterialList.Add(param.manageId, param);
		}
	}

	public static MenuCardParam getEvolutionMaterialCardParam(ulong manageId)
	{
		if (evolutionMaterialList.ContainsKey(manageId))
		{
			return evolutionMaterialList[manageId];
		}
		return null;
	}

	/// <summary>
	/// Lists material candidates for a recipe. It skips the base card, cards with lock_status 1 and
	/// cards set in any deck. A type of 0 accepts every element type, otherwise only elements of
	/// that type count. The break adds each card at most once.
	/// </summary>
	public static List<MenuCardParam> getMatchInventoryCardListForRecipe(ulong baseInstanceId, Recipe recipe, int type = 0)
	{
		List<MenuCardParam> list = new List<MenuCardParam>();
		foreach (var card in cardInventorySlots)
		{
			if (baseInstanceId == card.Key || card.Value.lock_status == 1 || isDeckSet(card.Key))
			{
				continue;
			}
			foreach (RecipeElement element in recipe.elementList)
			{
				if (type != element.type && type != 0)
				{
					continue;
				}
				if (element.isMatch(card.Value))
				{
					list.Add(card.Value);
					break;
				}
			}
		}
		return list;
	}

	// ------------------------------------------------------------------•
	// メッセージ関連
	public static void setUnreadMessageCount(int count)
	{
		// Creates MessageStatus on first write, so either count setter can run before the other.
		if (messageStatus == null)
		{
			messageStatus = new MessageStatus();
		}
		messageStatus.unreadMsgCount = count;
	}

	public static void setFriendRequestCount(int count)
	{
		if (messageStatus == null)
		{
			messageStatus = new MessageStatus();
		}
		messageStatus.friendReqCount = count;
	}

	/// <summary>
	/// Sum of friend requests and unread messages, or 0 before either count was set.
	/// </summary>
	public static int getNewMessageCount()
	{
		if (messageStatus == null)
		{
			return 0;
		}
		return messageStatus.friendReqCount + messageStatus.unreadMsgCount;
	}

	/// <summary>
	/// Ignored when no user status is cached.
	/// </summary>
	public static void setDisplayName(string displayname)
	{
		if (GUserStatus != null)
		{
			GUserStatus.name = displayname;
		}
	}

	public static void setInvitedCount(int count)
	{
		// Writes through IData, so an InData must already be assigned; with inviteData null this
		// throws a NullReferenceException.
		IData.invitedCount = count;
	}

	// ------------------------------------------------------------------•
	// 図鑑関連
	public static void setPictureData(PictureBookCard data)
	{
		if (PictureBook.ContainsKey(data.manage_id))
		{
			PictureBook[data.manage_id] = data;
		}
		else
		{
			PictureBook.Add(data.manage_id, data);
		}
	}

	/// <summary>
	/// A card counts as in the book when it is present and its display_status is not 2.
	/// </summary>
	public static bool isCardDataInPictureBook(ulong manageId)
	{
		if (PictureBook.ContainsKey(manageId) && PictureBook[manageId].display_status != 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cards with a null or empty resource are skipped. The default -1 counts every remaining card.
	/// Any other value counts cards whose display_status is at or below it, so 1 counts statuses 0
	/// and 1.
	/// </summary>
	public static int getPictureBookDisplayCount(int display_status = -1)
	{
		int count = 0;
		foreach (var card in pictureBook)
		{
			if (card.Value.resource == null || card.Value.resource.Length <= 0)
			{
				continue;
			}
			if (card.Value.display_status <= display_status || display_status == -1)
			{
				count++;
			}
		}
		return count;
	}

	// ------------------------------------------------------------------•
	// ポイントイベント関連
	public static void setPointEventParam(PointEvent info)
	{
		// Upsert keyed by event_id.
		if (pointEvent.ContainsKey(info.event_id))
		{
			pointEvent[info.event_id] = info;
		}
		else
		{
			pointEvent.Add(info.event_id, info);
		}
	}

	public static void setPointEventRewardParam(PointEventRewardData info)
	{
		// Keyed by event_point_value: a later reward with the same value replaces the earlier one.
		if (!pointEventReward.ContainsKey(info.event_point_value))
		{
			pointEventReward.Add(info.event_point_value, info);
		}
		else
		{
			pointEventReward[info.event_point_value] = info;
		}
	}

	public static void setPointEventRankingParam(PointEventRankData info)
	{
		// List.Contains uses the type's Equals, so only an entry equal to one already stored is
		// skipped.
		if (!pointEventRanking.Contains(info))
		{
			pointEventRanking.Add(info);
		}
	}

	public static void setPointEventRankingTopParam(PointEventRankData info)
	{
		if (!pointEventRankingTop.Contains(info))
		{
			pointEventRankingTop.Add(info);
		}
	}

	public static void setPointEventRankingFriendParam(PointEventRankData info)
	{
		if (!pointEventRankingFriend.Contains(info))
		{
			pointEventRankingFriend.Add(info);
		}
	}

	// ------------------------------------------------------------------•
	// 自動派遣関連
	public static void setAutoMissionData(AutoMissionData data)
	{
		// Upsert keyed by data.ManageId.
		if (autoMissionList.ContainsKey(data.ManageId))
		{
			autoMissionList[data.ManageId] = data;
		}
		else
		{
			autoMissionList.Add(data.ManageId, data);
		}
	}

	public static bool isDuringAutoMission(ulong instanceId)
	{
		bool isDuring = false;
		foreach (var mission in autoMissionList)
		{
			// Only missions whose Status is 2 or 3 count as running for the instance.
			if (mission.Value.Status == 2 || mission.Value.Status == 3)
			{
				if (mission.Value.InstanceId == instanceId)
				{
					isDuring = true;
					break;
				}
			}
		}
		return isDuring;
	}

	/// <summary>
	/// Returns every mission for the instance, whatever its status.
	/// </summary>
	public static List<AutoMissionData> settingAutoMissionByInstanceId(ulong instanceId)
	{
		List<AutoMissionData> list = new List<AutoMissionData>();
		foreach (var mission in autoMissionList)
		{
			if (mission.Value.InstanceId == instanceId)
			{
				list.Add(mission.Value);
			}
		}
		return list;
	}

	public static void autoMissionDataClear()
	{
		autoMissionList.Clear();
	}

	// ------------------------------------------------------------------•
	// 交換所関連
	public static void setTradeShopData(TradeShop data)
	{
		// Two-level map from shopId to tradeId to TradeShop. Each tradeId in data.info maps to the
		// same whole TradeShop object and replaces any earlier one.
		if (!tradeShopList.ContainsKey(data.shopId))
		{
			tradeShopList[data.shopId] = new Dictionary<ulong, TradeShop>();
		}
		foreach (TradeInfo info in data.info)
		{
			if (!tradeShopList[data.shopId].ContainsKey(info.tradeId))
			{
				tradeShopList[data.shopId].Add(info.tradeId, data);
			}
			else
			{
				tradeShopList[data.shopId][info.tradeId] = data;
			}
		}
	}

	public static void tradeShopDataClear()
	{
		tradeShopList.Clear();
	}

// ============================================================================
// プロパティ関連
// ============================================================================
	// タイトル時に取得するデータを判定する用
	private static string cardMasterPlayerPrefsKey = AppDefine.PLAYERPREFS_KEYS.CARD_MASTER_VERSION.ToString();
	/// <summary>
	/// Write-only property, and it does nothing while VoltAPI reports the first multi connection.
	/// When the stored "master_version" is empty or differs from value, it clears the card master
	/// and saves that empty master through the connector. It then sets a fixed status on VoltAPI
	/// and records value as the new version. An equal version changes nothing.
	/// </summary>
	public static string MasterVersion
	{
		set
		{
			string mver = LocalCache.getInstance.getTemporaryString("master_version", false, false);
			if (!VoltAPI.getInstance.IsFirstMultiConnection)
			{
				if (string.IsNullOrEmpty(mver) || mver.CompareTo(value) != 0)
				{
					MBEDebug.Log("■ master cache clear " + mver + " : " + value);
					cardMaster.Clear();
					getCacheConnector.saveCardMaster();
					VoltAPI.getInstance.ServerStatus = 286ul;
					LocalCache.getInstance.setTemporaryString("master_version", value, false);
					LocalCache.getInstance.setVersionString(value);
				}
			}
		}
	}

	// ゲームサーバのインフォメーション
	private static UInt64 serverStatus = 0;
	/// <summary>
	/// Read-and-clear: returns the accumulated bits and resets them to 0, so a second read returns
	/// 0 until new bits arrive.
	/// </summary>
	public static UInt64 ServerStatus
	{
		get
		{
			UInt64 flag = serverStatus;
			serverStatus = 0;
			return flag;
		}
		// Setting ORs value into the pending bits, so bits from several responses accumulate until
		// read. The raw value is also forwarded to VoltAPI. When the bit tested below is set, the
		// cache is wiped and the Start scene is queued before the bits are stored.
		set
		{
			UInt64 sStatus = value;
			if ((value & 4294967296ul) != 0)
			{
				cleanAll();
				SceneManager.Instance.SetNextScene("Start");
			}
			serverStatus |= value;
			VoltAPI.getInstance.ServerStatus = sStatus;
		}
	}

	// ゲームサーバのアセットバージョン
	private static string assetVersionKey = string.Empty;
	public static string AssetVersionKey
	{
		get { return assetVersionKey; }
		set
		{
			assetVersionKey = value;
		}
	}

	// ゲームサーバのショップハッシュ
	private static string shopHashKey = string.Empty;
	/// <summary>
	/// getShopByCategoryArray also resets this to an empty string whenever its result is empty.
	/// </summary>
	public static string ShopHash
	{
		get { return shopHashKey; }
		set
		{
			shopHashKey = value;
		}
	}

	/// <summary>
	/// getShortageInfo treats a null value here as missing data, and cleanAll resets it.
	/// </summary>
	public static AppInfoCommon appInfo = null;
	public static AppInfoCommon AppInfo
	{
		get { return appInfo; }
		set { appInfo = value; }
	}

	/// <summary>
	/// Filled by setLimitBleakSubList, where the first list stored for an mid is kept.
	/// </summary>
	private static Dictionary<ulong, ulong[]> lbSubList = new Dictionary<ulong, ulong[]>();
	public static Dictionary<ulong, ulong[]> LBSubList
	{
		get { return lbSubList; }
	}
	/// <summary>
	/// Keyed by the decimal string of the manage id, as built by the lookup methods above.
	/// </summary>
	public static Dictionary<string, CardMasterParams> cardMaster = new Dictionary<string, CardMasterParams>();
	// ユーザ所有カード
	public static Dictionary<ulong, MenuCardParam> cardInventorySlots = new Dictionary<ulong, MenuCardParam>();

	// ユーザデッキ
	public static Dictionary<int, Deck> deckList = new Dictionary<int, Deck>();

	// カードの金竜やお守りによる拡張リスト
	public static Dictionary<ulong, RankMaster[]> rankMasterList = new Dictionary<ulong, RankMaster[]>();

	// 所有しているガチャポイント景品交換所リスト
	public static Dictionary<uint, GachaShopInfo> gachaShopList
	{
		get { return gachaInfoList; }
	}
	/// <summary>
	/// Keyed by lotteryshop_id. The gachaShopList property returns this same dictionary, so changes
	/// made through it affect the cache.
	/// </summary>
	private static Dictionary<uint, GachaShopInfo> gachaInfoList = new Dictionary<uint, GachaShopInfo>();

	// ガチャステップアップ
	public static Dictionary<int, GachaStepupInfo> GachaStepupInfoList
	{
		get { return gachaStepupInfoList; }
	}
	/// <summary>
	/// Keyed by gachaGroup and read by isOpenStepuUpGacha and by the gacha closing rules.
	/// </summary>
	private static Dictionary<int, GachaStepupInfo> gachaStepupInfoList = new Dictionary<int, GachaStepupInfo>();

	// 開催しているショップリスト
	public static Dictionary<uint, ShopInfo> shopList
	{
		get { return shopInfoList; }
	}
	/// <summary>
	/// Keyed by shop_id and exposed as shopList, which returns this same dictionary.
	/// </summary>
	private static Dictionary<uint, ShopInfo> shopInfoList = new Dictionary<uint, ShopInfo>();

	// レシピコンテナ
	public static Dictionary<ulong, List<Recipe>> recipeContainer = new Dictionary<ulong, List<Recipe>>();
	public static Dictionary<ulong, List<Recipe>> EvolutionRecipe
	{
		get { return recipeContainer; }
	}

	// 進化合成の材料リスト
	public static Dictionary<ulong, MenuCardParam> EvolutionMaterial
	{
		get { return evolutionMaterialList; }
	}
	/// <summary>
	/// Keyed by manageId; it is filled by setEvolutionMaterial and emptied by cleanAll.
	/// </summary>
	private static Dictionary<ulong, MenuCardParam> evolutionMaterialList = new Dictionary<ulong, MenuCardParam>();

	// フレンド関連の情報のステータス
	public static MessageStatus Message
	{
		get { return messageStatus; }
	}
	/// <summary>
	/// Stays null until a message count is first set.
	/// </summary>
	private static MessageStatus messageStatus = null;

	// プレイヤーステータス
	private static GameUserStatus gameUserStatus = null;
	/// <summary>
	/// While this is null, the stone, money, inventory-extension and deck-cost methods do nothing.
	/// </summary>
	public static GameUserStatus GUserStatus
	{
		get { return gameUserStatus; }
		set
		{
			gameUserStatus = value;
		}
	}

	// ボイスのロード済みバージョンリスト
	private static Dictionary<string, List<string> > voiceLoadList = new Dictionary<string, List<string>>();

	// ロード済みアセットのバージョンリスト
	private static Dictionary<string, int> loadAssetList = new Dictionary<string, int>();

	// ログインで取得する情報
	private static StartDataCommon startData = null;
	public static StartDataCommon GameStartData
	{
		get { return startData; }
		set { startData = value; }
	}

	// アプリケーションで取得する情報
	private static SupportDownloadData supportData = null;
	public static SupportDownloadData SupportData
	{
		get { return supportData; }
		set { supportData = value; }
	}

	// ヘッダフッタ情報
	private static HeaderFooterData hfData = null;
	public static HeaderFooterData HFData
	{
		get { return hfData; }
		set { hfData = value; }
	}

	// ホーム画面取得情報
	private static HomeData homeData = null;
	public static HomeData GHomeData
	{
		get { return homeData; }
		set { homeData = value; }
	}

	public static Dictionary<ulong, PictureBookCard> PictureBook
	{
		get { return pictureBook; }
	}
	private static Dictionary<ulong, PictureBookCard> pictureBook = new Dictionary<ulong, PictureBookCard>();

	// 受信箱のデータ
	public static Message[] MailList
	{
		get { return mailList; }
		set
		{
			mailList = value;
		}
	}
	private static Message[] mailList = null;

	// フレンド申請データ
	public static List<DownloadFriendRequest> FriendRequestList
	{
		get { return friendRequestList; }
		set
		{
			friendRequestList = value;
		}
	}
	private static List<DownloadFriendRequest> friendRequestList = null;

	// ポイントイベントのパラメータ
	public static Dictionary<ulong, PointEvent> PointEvent
	{
		get { return pointEvent; }
	}
	private static Dictionary<ulong, PointEvent> pointEvent = new Dictionary<ulong, PointEvent>();

	// ポイントイベントの報酬パラメータ
	public static Dictionary<int, PointEventRewardData> PointEventReward
	{
		get { return pointEventReward; }
	}
	private static Dictionary<int, PointEventRewardData> pointEventReward = new Dictionary<int, PointEventRewardData>();

	// ポイントイベントのランキング
	public static List<PointEventRankData> PointEventRanking
	{
		get { return pointEventRanking; }
	}
	private static List<PointEventRankData> pointEventRanking = new List<PointEventRankData>();
	// ランキングID
	public static int PointEventRankingStatus
	{
		get { return pointEventRankingStatus; }
		set { pointEventRankingStatus = value; }
	}
	private static int pointEventRankingStatus = 0;

	// ポイントイベントのトップランキング
	public static List<PointEventRankData> PointEventRankingTop
	{
		get { return pointEventRankingTop; }
	}
	private static List<PointEventRankData> pointEventRankingTop = new List<PointEventRankData>();

	// ポイントイベントのフレンドランキング
	public static List<PointEventRankData> PointEventRankingFriend
	{
		get { return pointEventRankingFriend; }
	}
	private static List<PointEventRankData> pointEventRankingFriend = new List<PointEventRankData>();

	// カムバック情報
	public static ComebackInfo g_comebackInfo = null;

	// ログインボーナスの報酬情報
	public static LoginBonusInfo LoginBonusData
	{
		get { return loginBonusData; }
		set
		{
			loginBonusData = value;
		}
	}
	private static LoginBonusInfo loginBonusData = null;

	/// <summary>
	/// The setter replaces the whole dictionary object; cleanAll does not touch it.
	/// </summary>
	private static Dictionary<int, CommunityMenuData> commMenuData = new Dictionary<int, CommunityMenuData>();
	public static Dictionary<int, CommunityMenuData> CommMenuData
	{
		get { return commMenuData; }
		set { commMenuData = value; }
	}

	// 自動派遣の結果
	public static Dictionary<ulong, AutoMissionData> AutoMissionList
	{
		get { return autoMissionList; }
		set
		{
			autoMissionList = value;
		}
	}
	/// <summary>
	/// The setter swaps in a new dictionary; autoMissionDataClear empties whichever one is current.
	/// </summary>
	private static Dictionary<ulong, AutoMissionData> autoMissionList = new Dictionary<ulong, AutoMissionData>();

	// 交換所の一覧
	public static Dictionary<ulong, Dictionary<ulong, TradeShop>> TradeShopList
	{
		get { return tradeShopList; }
		set
		{
			tradeShopList = value;
		}
	}
	/// <summary>
	/// Filled by setTradeShopData and emptied by tradeShopDataClear; cleanAll leaves it as it is.
	/// </summary>
	private static Dictionary<ulong, Dictionary<ulong, TradeShop>> tradeShopList = new Dictionary<ulong, Dictionary<ulong, TradeShop>>();

	// アプリケーションバージョン確認に使うバージョン
	public static VersionData versiondata = null;

	// カードストーリー、メインストーリー
	// [0]cardid
	//		[0]index
	//		[1]lv5
	//		[2]lv50
	//		[3]evo
	// [1]questid
	public static Dictionary<string, Dictionary<string, CardStoryData> > cardStoryList = new Dictionary<string, Dictionary<string, CardStoryData>>();
	public static List<MainStoryData> mainStoryList = new List<MainStoryData>();

	// クエストクリアステージ
	// [0]questId
	//		stageId
	public static Dictionary<ulong, Dictionary<ulong, QuestStageParams>> QuestStageParamList
	{
		get { return questStageParamList; }
	}
	private static Dictionary<ulong, Dictionary<ulong, QuestStageParams>> questStageParamList = new Dictionary<ulong, Dictionary<ulong, QuestStageParams>>();

	// クエストの情報
	public static Dictionary<ulong, QuestParams> normalQuestParamList = new Dictionary<ulong, QuestParams>();
	/// <summary>
	/// Lookups check this list only after normalQuestParamList, so an id present in both resolves
	/// to the normal entry.
	/// </summary>
	public static Dictionary<ulong, QuestParams> eventQuestParamList = new Dictionary<ulong, QuestParams>();

	// 限定クエストのアクティブユーザ
	// [0]tiedConditionType_tiedConditionValue
	public static Dictionary<string, List<ActiveUserStatus> > activeUserList = new Dictionary<string, List <ActiveUserStatus>>();

	// ナビゲートテキスト
	// [0]transitionScenes
	public static Dictionary<string, string[] > navigateTextList = new Dictionary<string, string[]>();

	// アイテムリスト
	public static Dictionary<ulong, ItemInfo> itemList = new Dictionary<ulong, ItemInfo>();

	// 所持しているアイテム一覧
	public static Dictionary<ulong, int> UserMaterialCountList
	{
		get { return materialItemList; }
	}
	public static Dictionary<ulong, int> materialItemList = new Dictionary<ulong, int>();

	// マテリアルマスターリスト
	public static Dictionary<ulong, ItemInfo> MaterialMasterList
	{
		get { return materialMasterList; }
	}
	public static Dictionary<ulong, ItemInfo> materialMasterList = new Dictionary<ulong, ItemInfo>();

	// エスノトレード情報
	public static Dictionary<ulong, LaboData> LaboShopList
	{
		get { return laboShopList; }
	}
	public static Dictionary<ulong, LaboData> laboShopList = new Dictionary<ulong, LaboData>();

	// グループ購入した決済アイテムの情報
	public static buyPayItemResult s_buyPayItemResult = null;

	// 招待情報
	private static InData inviteData = null;
	public static InData IData
	{
		get
		{
			return inviteData;
		}
		set
		{
			inviteData = value;
		}
	}

	// 通常クエストのステージがすべてクリアしているか
	public static int getClearStageCount(bool isAll=false)
	{
		// && binds tighter than ||, so the test reads as (param != null && isAll) || (param !=
		// null && !isAll && questType == 0). It counts stages with status 4 or more. Stages of
		// quests missing from both quest lists are skipped.
		int clearCount = 0;
		foreach (var qp in QuestStageParamList)
		{
			var param = getQuestParams((ulong)qp.Key);
			if (param != null && isAll ||
				param != null && isAll == false && param.questType == 0)
			{
				foreach (var sp in qp.Value)
				{
					if (sp.Value.status >= 4)
					{
						clearCount++;
					}
				}
			}
		}
		return clearCount;
	}

	// ユーザ名
	private static string userName = string.Empty;
	public static string UserName
	{
		get
		{
			return userName;
		}
		set
		{
			userName = value;
		}
	}

	// ユーザコメント
	private static string userComment = null;
	public static string UserComment {
		get {
			return userComment;
		}
		set {
			userComment = value;
		}
	}

	// フレンドID
	private static string friendCode = null;
	public static string FriendCode
	{
		get
		{
			return friendCode;
		}
		set
		{
			friendCode = value;
		}
	}
	// 招待ID
	private static string inviteCode = null;
	public static string InviteCode
	{
		get
		{
			return inviteCode;
		}
		set
		{
			inviteCode = value;
		}
	}
	private static bool isApple = false;


	// ヘルプのインデックス
	private static int helpId = 0;
	public static int HelpId
	{
		get
		{
			return helpId;
		}
		set
		{
			helpId = value;
		}
	}
	// HelpScene戻る処理用
	private static string helpBackSceneName = null;
	public static string HelpBackSceneName
	{
		get
		{
			return helpBackSceneName;
		}
		set
		{
			helpBackSceneName = value;
		}
	}

	// チュートリアル進行度
	private static int tutorialProgress = 0;
	public static int TutorialProgress
	{
		get
		{
			return tutorialProgress;
		}
		set
		{
			tutorialProgress = value;
		}
	}
	// オート派遣の所持ROCK考慮のベース値
	private static int autoMissionStaminaBase = 0;
	public static int AutoMissionStaminaBase
	{
		get { return autoMissionStaminaBase; }
		set { autoMissionStaminaBase = value; }
	}
}
