/*
 * Keeps a local copy of server data for a Unity scene and fetches missing data from the server. On
 * Awake it restores the card master dictionary from a JSON file in the temporary cache folder, and
 * saveCardMaster writes it back or deletes it. Every other public member is a coroutine that wraps
 * one server endpoint through ConnectorManager in the same fixed order: create a connection for a
 * CONNECT_TYPE, wait on waitConnectionByType, read the finished connections, deserialize each
 * result, store it, then delete the connection. Results go into static state: GameDataCache, or
 * static fields on scene classes such as FriendListScene and MailList. Callers must run these
 * methods with StartCoroutine and read that state only after the coroutine has finished. Most
 * get-methods skip the request when the cache already holds data, unless isReset is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;


/// <summary>
/// A MonoBehaviour, so the coroutines below run on this component through its StartCoroutine; the
/// waits inside them depend on the component staying alive.
/// </summary>
public class DataCacheConnector : MonoBehaviour {

    /// <summary>
    /// Passed as the last flag to most createConnectInstance calls here; getApplicationInfo and
    /// getEvolutionMaterialList pass fixed values instead of this field.
    /// </summary>
    bool isViewIndicator = true;
    /// <summary>
    /// Builds the cache file path from Application.temporaryCachePath, adding a slash only when one
    /// is missing. For example, "/tmp/app" and "/tmp/app/" both become "/tmp/app/cache". The same
    /// path is used for both reading and writing.
    /// </summary>
    private string getCachePath()
    {
        string cachePath = Application.temporaryCachePath;
        // Without this check, a path that already ends in a slash would get a double slash, and
        // one without a slash would get "cache" glued onto the last folder name.
        if (cachePath.EndsWith("/") == false)
        {
            cachePath += "/";
        }
        cachePath += "cache";

        return cachePath;
    }

    /// <summary>
    /// Runs when the component is created, so the card master is restored from disk before any
    /// coroutine here can look up GameDataCache.cardMaster.
    /// </summary>
    void Awake()
    {
        string filePath = this.getCachePath();

        // On first launch, or after saveCardMaster has deleted the file, nothing is read and
        // GameDataCache.cardMaster keeps whatever value it had.
        if (File.Exists(filePath))
        {
            FileStream fs = new FileStream(filePath, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            // LitJson deserializes the whole file into a dictionary keyed by the manage id as a
            // string, which is the same key format apiGetMasterDataByManageId uses.
            Dictionary<string, CardMasterParams> tempData = JsonMapper.ToObject<Dictionary<string, CardMasterParams>>(sr);
            // A null result from deserialization leaves the existing in-memory cache unchanged
            // rather than overwriting it with null.
            if (tempData != null)
            {
                GameDataCache.cardMaster = tempData;
            }
            // The reader is closed before the stream it wraps, releasing the file so that
            // saveCardMaster can later rewrite or delete it.
            sr.Close();
            fs.Close();
        }

    }

    void OnDestroy()
    {


    }

    /// <summary>
    /// Writes GameDataCache.cardMaster back to the cache file so that the next Awake can restore
    /// it. Any exception thrown inside the method is caught and ignored, so a failed write leaves
    /// no trace for the caller.
    /// </summary>
    public void saveCardMaster()
    {
        try
        {
            // An empty dictionary removes the file instead of writing "{}". As a result, the next
            // Awake finds no file and keeps whatever cardMaster it starts with.
            if (GameDataCache.cardMaster.Count <= 0)
            {
                string filePath = this.getCachePath();
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            else
            {
                string filePath = this.getCachePath();
                // Serializes the whole dictionary, so the file always holds a full snapshot and
                // never an append.
                string json = JsonMapper.ToJson(GameDataCache.cardMaster);

                FileInfo t = new FileInfo(filePath);
                // FileInfo.CreateText creates the file or overwrites an existing one, so an
                // earlier snapshot is replaced entirely.
                StreamWriter sw = t.CreateText();
                sw.Write(json);
                sw.Flush();
                sw.Close();
            }
        }
        catch (System.Exception)
        {

        }
    }

    //取得 インジケータの状態
    public bool IsViewIndicator
    {
        // Reading or setting this changes only the flag sent with later requests; requests that
        // have already been created are not affected.
        get { return this.isViewIndicator; }
        set { this.isViewIndicator = value; }
    }

    //カードキャッシュを取得
    public IEnumerator apiGetMasterDataByManageId(ulong manageId, System.Action<CardMasterParams> callback)
    {
        //マスターデータキャッシュにあるか確認
        string keystr = manageId.ToString();
        // A key that is present but mapped to null counts as a miss, so the server is asked again
        // for that entry.
        if (GameDataCache.cardMaster.ContainsKey(keystr) && GameDataCache.cardMaster[keystr] != null)
        {
            // On a cache hit, only a log line is written and callback is not invoked; callers that
            // need the data on this path must read GameDataCache.cardMaster themselves.
            MBEDebug.Log("master is find " + GameDataCache.cardMaster[keystr].display_name);
        }
        else
        {
            // The manage id is sent as a string parameter, and the request is tagged with
            // GET_MASTER_INFO_BY_MANAGE_ID so that the waits and lookups below can find it by
            // type.
            ConnectorManager.getInstance.createConnectInstance<CardMasterParamsContainer>(CONNECT_TYPE.GET_MASTER_INFO_BY_MANAGE_ID, "picture_book/get_master_data",
                new List<P_GET>() {
                    new P_GET(0, "manageId", manageId.ToString())
                }, isViewIndicator);

            // Yielding on a nested StartCoroutine suspends this coroutine until the wait coroutine
            // has completed, so the finished list read next contains this request.
            yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_MASTER_INFO_BY_MANAGE_ID));

            List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_MASTER_INFO_BY_MANAGE_ID);

            // When no connection of this type has finished, callback is never called, so a caller
            // waiting on the callback alone gets nothing.
            if (clist.Count > 0)
            {
                foreach (CONNECTION_DATA cd in clist)
                {
                    //レスポンスコードが0番なら成功でレスポンスをGameDataCacheに保存
                    CardMasterParamsContainer res = cd.c.getResult<CardMasterParamsContainer>();
                    if (res != null && res.result != null)
                    {
                        MBEDebug.LogWarning("data : " + res.result.display_name);

                        // The master entry is stored under the string form of the manage id. For
                        // example, id 42 is stored under "42", which matches the key format Awake
                        // restores from disk.
                        GameDataCache.cardMaster.Add(keystr, res.result);                        
                    }

                    // callback runs once for each finished connection and receives null when the
                    // response or its result is missing, so callers must handle null.
                    callback(res != null ? res.result : null);

                    // Each connection is deleted right after its result is handled, inside the
                    // same loop that reads it.
                    ConnectorManager.getInstance.deleteConnection(cd);
                }
            }
        }

    }

    //アプリケーションインフォメーションを取得
    public IEnumerator getApplicationInfo()
    {
        //キャッシュを確認
        if (GameDataCache.AppInfo != null)
        {
            // Unlike the other cached getters, a cache hit here ends at once without waiting a
            // frame.
            yield break;
        }

        // --------------------get app info---------------------
        ConnectorManager.getInstance.createConnectInstance<AppInfomation>(CONNECT_TYPE.GET_APP_INFO, "start/app_info",
                new List<P_GET>() {}, false,"PreStart");

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_APP_INFO));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_APP_INFO);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                AppInfomation res = cd.c.getResult<AppInfomation>();
                if (res != null && res.data != null)
                {
                    // The app info is stored first and only then does setURL run, since the
                    // overlay controller is given the new data after it is cached.
                    GameDataCache.AppInfo = res.data;
                    SingletonMonoBehaviour<OverlayUIController>.Instance.setURL();
                }
                else
                {
                    // On a failed or empty response, an error popup is shown and
                    // GameDataCache.AppInfo stays null, so the next call tries the request again.
                    OverlayUIController.OpenPopup("通信エラー", "アプリケーション情報の取得に失敗しました", null, null);
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
        // ----------------get app info-------------------------      

        yield return null;
    }

    //ランク情報Masterリストを取得
    public IEnumerator getRankMasterList(uint mRankId, uint rankValue = 0)
    {
        //キャッシュを確認
        if (GameDataCache.rankMasterList.ContainsKey(mRankId))
        {
            // Waiting one frame before yield break keeps a cache hit from finishing in the same
            // frame it started, like the network path.
            yield return null;
            yield break;
        }
        // --------------------rankMasterList---------------------
        ConnectorManager.getInstance.createConnectInstance<RankMasterList>(CONNECT_TYPE.GET_RANK_MASTER, "user_status/get_rank_master",
                new List<P_GET>() {
                    new P_GET(0, "mid", mRankId.ToString()),
                    new P_GET(0, "val", rankValue.ToString())
                }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_RANK_MASTER));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_RANK_MASTER);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                RankMasterList res = cd.c.getResult<RankMasterList>();
                if (res != null && res.masterList != null)
                {
                    // Dictionary.Add stores the list under mRankId; nothing is written when the
                    // response or its masterList is null, so a later call requests again.
                    GameDataCache.rankMasterList.Add(mRankId, res.masterList);
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
        // ----------------rankMasterList-------------------------            

        yield return null;
    }

    //進化合成用 カードスロットデータを取得
    public IEnumerator getEvolutionMaterialList(bool isReset)
    {
        //キャッシュを確認
        if (isReset == false && GameDataCache.EvolutionMaterial.Count > 0)
        {
            yield return null;
            yield break;
        }
        // --------------------get EvolutionMaterial---------------------
        ConnectorManager.getInstance.createConnectInstance<CardSlotList>(CONNECT_TYPE.GET_EVOLUTOIN_MATERIAL_LIST, "composition/get_composition_evolution_material_list",
                new List<P_GET>() { }, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_EVOLUTOIN_MATERIAL_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_EVOLUTOIN_MATERIAL_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                CardSlotList res = cd.c.getResult<CardSlotList>();
                if (res != null && res.cardSlots != null )
                {
                    // The old entries are cleared only after a valid response arrives, so a failed
                    // request keeps the previous materials instead of emptying them.
                    GameDataCache.EvolutionMaterial.Clear();
                    foreach(MenuCardParam param in res.cardSlots)
                    {
                        // Each slot is added one at a time through
                        // GameDataCache.setEvolutionMaterial, not by assigning the list directly.
                        GameDataCache.setEvolutionMaterial(param);
                    }

                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
        // ----------------get EvolutionMaterial-------------------------      

        yield return null;
    }

    //全カードスロット NewGetFlag 未取得 orNULL → 取得済み に 更新
    public IEnumerator inventoryNewGetFlagAllDown()
    {
        ConnectorManager.getInstance.createConnectInstance<NewGetFlagDownData>(CONNECT_TYPE.INVENTRY_NEW_GET_FLAG_ALL_DOWN, "inventory/card_inventory_all_get_new_flag_down",
                new List<P_GET>() { }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.INVENTRY_NEW_GET_FLAG_ALL_DOWN));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.INVENTRY_NEW_GET_FLAG_ALL_DOWN);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                NewGetFlagDownData res = cd.c.getResult<NewGetFlagDownData>();
                if (res != null && res.newGetFlagList != null)
                {
                    foreach(NewGetFlagData data in res.newGetFlagList)
                    {
                        // Only the instance ids in the response are updated; local slots that the
                        // server did not list keep their current flag.
                        GameDataCache.changeCardSlotNewGetFlag(data.instance_id, data.new_get_flag);
                    }
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    //クエスト情報 → GameDataCache を更新
    public IEnumerator getQuestData(int questType, bool isReset)
    {
        //キャッシュを確認
        if (isReset == false)
        {
            // With isReset false, a non-empty list for the requested type ends the coroutine
            // without a request; any other questType value always reaches the server.
            if (questType == 0 && GameDataCache.normalQuestParamList.Count > 0)
            {
                yield return null;
                yield break;
            }
            if (questType == 1 && GameDataCache.eventQuestParamList.Count > 0)
            {
                yield return null;
                yield break;
            }
        }

        // The quest type is sent as its decimal string. For example, 1 is sent as "1".
        ConnectorManager.getInstance.createConnectInstance<QuestData>(CONNECT_TYPE.GET_QUEST_LIST, "quest/get_quest_list",
                new List<P_GET>() {
                        new P_GET(0, "questType", questType.ToString())
                }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_QUEST_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_QUEST_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                QuestData res = cd.c.getResult<QuestData>();
                if (res != null && res.questParams != null)
                {
                    foreach (QuestParams p in res.questParams)
                    {
                        // For example, questType 2 still sends a request, but neither branch
                        // matches, so the returned quests are discarded.
                        if (questType == 0)
                        {
                            GameDataCache.setNormalQuest(p, false);
                        }

                        if (questType == 1)
                        {
                            GameDataCache.setEventQuest(p, false);
                        }
                    }

                }

                ConnectorManager.getInstance.deleteConnection(cd);

            }
        }

        yield return null;
    }


    //クエストステージ情報 → GameDataCache を更新
    public IEnumerator getQuestStageData(ulong questId, bool isReset)
    {
        //引き数保存
        ulong tgtId = questId; 


        // With isReset false, a quest whose stages are already in GameDataCache only logs and
        // skips the request; the final yield still waits one frame.
        if (isReset == false && GameDataCache.isQuestStageExist(tgtId) == true)
        {
            MBEDebug.Log("Quest Stage Data is Loaded. : " + tgtId);
        }
        else
        {
            ConnectorManager.getInstance.createConnectInstance<QuestStageData>(CONNECT_TYPE.GET_QUEST_STAGE_LIST, "quest/get_stage_list",
                    new List<P_GET>() {
                        new P_GET(0, "questId", tgtId.ToString())
                    }, isViewIndicator);

            yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_QUEST_STAGE_LIST));

            List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_QUEST_STAGE_LIST);

            if (clist.Count > 0)
            {
                foreach (CONNECTION_DATA cd in clist)
                {
                    //レスポンスコードが0番なら成功でレスポンスを保存する
                    QuestStageData res = cd.c.getResult<QuestStageData>();
                    // An empty stage array is treated like a failed response, and nothing is
                    // stored.
                    if (res != null &&  res.questStageParams != null && res.questStageParams.Length > 0)
                    {
                        for (int i=0; i<res.questStageParams.Length; i++)
                        {
                            // Stages are stored one by one through setQuestStage; whether existing
                            // entries are replaced depends on that method.
                            GameDataCache.setQuestStage(res.questStageParams[i]);
                        }

                    }

                    ConnectorManager.getInstance.deleteConnection(cd);

                }
            }
        }

        yield return null;
    }

    //アクティブユーザー一覧 → GameDataCache を更新
    public IEnumerator getActiveUser(bool isReset, ulong questId, ulong stageId)
    {
        //キャッシュを確認
        QuestStageParams stage = GameDataCache.getQuestStageParams(questId, stageId);
        // A missing stage yields one frame and ends without any request, leaving activeUserList
        // unchanged.
        if (stage == null) { yield return null; yield break; }
        // Active users are grouped by the stage's tied condition rather than by quest and stage
        // ids. For example, type 2 with value 5 gives the key "2_5", so stages that share a
        // condition share one list.
        string activeKey = stage.TiedConditionsType + "_" + stage.TiedConditionsValue;


        if (isReset == false)
        {
            if (GameDataCache.activeUserList.ContainsKey(activeKey) == true && GameDataCache.activeUserList[activeKey].Count > 0)
            {
                yield return null;
                yield break;
            }
        }

        // The existing list is emptied before the request is sent, so during the wait, and after a
        // failed response, this key maps to an empty list.
        if (GameDataCache.activeUserList.ContainsKey(activeKey))
        {
            GameDataCache.activeUserList[activeKey].Clear();
        }

        ConnectorManager.getInstance.createConnectInstance<ActiveUserData>(CONNECT_TYPE.GET_ACTIVE_USER_LIST, "quest/get_active_user",
                new List<P_GET>() {
                    new P_GET(0, "qid", questId.ToString()),
                    new P_GET(0, "sid", stageId.ToString())
                }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_ACTIVE_USER_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_ACTIVE_USER_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                ActiveUserData res = cd.c.getResult<ActiveUserData>();
                if (res != null && res.activeUserList != null && res.activeUserList != null)
                {
                    for (int i = 0; i < res.activeUserList.Length; i++)
                    {
                        // The list is created only once the response holds at least one user, so
                        // an empty response leaves a key that was absent before still absent.
                        if (GameDataCache.activeUserList.ContainsKey(activeKey) == false)
                        {
                            GameDataCache.activeUserList[activeKey] = new List<ActiveUserStatus>();
                        }

                        GameDataCache.activeUserList[activeKey].Add(res.activeUserList[i]);
                    }
                }

                ConnectorManager.getInstance.deleteConnection(cd);

            }
        }

        yield return null;
    }

    //支連合一覧取得 存在しなけれ yield 存在すればリターン
    public IEnumerator getSupportList()
    {
        //キャッシュを確認
        if (GameDataCache.SupportData != null)
        {
            yield return null;
            yield break;
        }

        //サーバーAPI 初期ダウンロード
        ConnectorManager.getInstance.createConnectInstance<SupportDownloadData>(CONNECT_TYPE.GET_SUPPORT_LIST, "home/get_support_data",
            new List<P_GET>() {}, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_SUPPORT_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_SUPPORT_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                SupportDownloadData res = cd.c.getResult<SupportDownloadData>();
                if (res != null)
                {
                    // The whole response object is stored, even when its userStatus is null.
                    GameDataCache.SupportData = res;

                    if (res.userStatus != null)
                    {
                        // The user status in GameDataCache is replaced only when the response
                        // carries one, so an older status is kept otherwise.
                        GameDataCache.GUserStatus = res.userStatus;
                    }
                }

                ConnectorManager.getInstance.deleteConnection(cd);

            }
        }

        yield return null;
    }

    //キャラクターロック状態をセーブ
    public IEnumerator SaveChangeLockState(ulong instanceId, ulong slotId, int lockState)
    {
        // Only slotId and the requested lock value are sent; instanceId is not sent and is used
        // only to find the local card slot to update.
        ConnectorManager.getInstance.createConnectInstance<ChangeLockStateConnectData>(CONNECT_TYPE.SAVE_CHANGE_LOCK_STATE, "inventory/change_character_lock_state",
            new List<P_GET>() {
                    new P_GET(0,"slotId", slotId.ToString()),
                    new P_GET(0,"lock",lockState.ToString())
            }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_CHANGE_LOCK_STATE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_CHANGE_LOCK_STATE);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ChangeLockStateConnectData res = cd.c.getResult<ChangeLockStateConnectData>();
                if (res != null)
                {
                    // The local slot takes the lockState returned by the server, not the lockState
                    // argument, so the cache matches what the server reports.
                    GameDataCache.changeCardSlotProtection(instanceId, res.lockState);
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Loads invite data into GameDataCache.IData; with isReset false, an already non-null value
    /// skips the request.
    /// </summary>
    public IEnumerator getInviteData(bool isReset)
    {
        if (isReset == false && GameDataCache.IData != null)
        {
            yield return null;
            yield break;
        }

        ConnectorManager.getInstance.createConnectInstance<InviteData>(CONNECT_TYPE.GET_INVITE_DATA, "Invite/get_invite_data",
            new List<P_GET>() , isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_INVITE_DATA));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_INVITE_DATA);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                InviteData res = cd.c.getResult<InviteData>();
                if (res != null)
                {
                    // res.inviteData is assigned even when it is null, and in that case the next
                    // call requests again.
                    GameDataCache.IData = res.inviteData;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

        yield return null;
    }


    /// <summary>
    /// The cached friend list lives in the static FriendListScene.DLData rather than in
    /// GameDataCache; passing isReset true forces a fresh download.
    /// </summary>
    public IEnumerator getFriendList(bool isReset)
    {
        //フレンドリストが存在していたら初回答してもらわない
        if(isReset == false && FriendListScene.DLData != null)
        {
            yield return null;
            yield break;
        }

        ConnectorManager.getInstance.createConnectInstance<DownloadFriendList>(CONNECT_TYPE.GET_FRIEND_LIST, "friend/list",
            new List<P_GET>() { }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_FRIEND_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_FRIEND_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                DownloadFriendList res = cd.c.getResult<DownloadFriendList>();
                if (res != null)
                {
                    // The whole response object replaces the previous one only when it is
                    // non-null, so a failed request keeps the old list.
                    FriendListScene.DLData = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

        yield return null;
    }


    /// <summary>
    /// Sends a friend code search; there is no cache check. The result is handed over through the
    /// static FriendSerchScene.DLData, which callers read after the coroutine ends.
    /// </summary>
    public IEnumerator saveFriendSearch(string friendCode)
    {
        ConnectorManager.getInstance.createConnectInstance<SerchResult>(CONNECT_TYPE.SAVE_SERACH_FRIEND, "friend/serch",
            new List<P_GET>() {
                    new P_GET(0, "code" ,friendCode)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_SERACH_FRIEND));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_SERACH_FRIEND);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                SerchResult res = cd.c.getResult<SerchResult>();
                // A null response leaves the previous search result in place, so callers cannot
                // tell a failure from a repeat result by that field alone.
                if (res != null)
                {
                    FriendSerchScene.DLData = res;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Sends an invite code and exposes the server's reply through the static InviteScene.DLData.
    /// </summary>
    public IEnumerator saveInviteCode(string inviteCode)
    {
        ConnectorManager.getInstance.createConnectInstance<ReceiveResultData>(CONNECT_TYPE.SAVE_INVITE_CODE, "invite/send_invite_code",
                    new List<P_GET>() {
                    new P_GET(0, "invite_code" ,inviteCode)
                    }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_INVITE_CODE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_INVITE_CODE);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ReceiveResultData res = cd.c.getResult<ReceiveResultData>();

                if (res != null)
                {
                    InviteScene.DLData = res;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    //カードストーリー一覧 → GameDataCache を更新
    public IEnumerator getCardStorydList(bool isReset)
    {
        //キャッシュを確認
        if (isReset == false && GameDataCache.cardStoryList.Count > 0)
        {
            yield return null;
            yield break;
        }

        // カードストーリー一覧を取得
        ConnectorManager.getInstance.createConnectInstance<CardStoryList>(CONNECT_TYPE.GET_CARDH_STORY_LST, "card_story/get_card_story_list",
                    new List<P_GET>() {
                    }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_CARDH_STORY_LST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_CARDH_STORY_LST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                CardStoryList res = cd.c.getResult<CardStoryList>();
                //カードストーリー一覧をGameDataCacheに保存
                if (res != null && res.data != null)
                {
                    // The list reference is replaced as a whole rather than merged, so any entries
                    // that are not in the new response are dropped.
                    GameDataCache.cardStoryList = res.data;
                }
                ConnectorManager.getInstance.deleteConnection(cd);

            }
        }

        yield return null;
    }

    /// <summary>
    /// Asks the server to remove the given target from the friend list and leaves the outcome in
    /// FriendListScene.resultRemove; the cached DLData is not changed here.
    /// </summary>
    public IEnumerator saveRemoveFriend(string target)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(CONNECT_TYPE.SAVE_REMOVE_FRIEND, "friend/remove",
            new List<P_GET>() {
                    new P_GET(0, "target", target)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_REMOVE_FRIEND));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_REMOVE_FRIEND);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectResultNotice res = cd.c.getResult<ConnectResultNotice>();
                if(res != null)
                {
                    FriendListScene.resultRemove = res;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Sends the target and the flag string as they are given, and stores the outcome in
    /// FriendListScene.resultFavorite.
    /// </summary>
    public IEnumerator saveUpdateFriendFavorite(string target, string flag)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(CONNECT_TYPE.SAVE_UPDATE_FRIEND_FAVORITE, "friend/favorite",
            new List<P_GET>() {
                    new P_GET(0, "target", target),
                    new P_GET(0, "flg", flag)
            }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_UPDATE_FRIEND_FAVORITE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_UPDATE_FRIEND_FAVORITE);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectResultNotice res = cd.c.getResult<ConnectResultNotice>();
                if (res != null)
                {
                    FriendListScene.resultFavorite = res;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    public IEnumerator getMailList(bool isReset)
    {
        //フレンドリストが存在していたら初回答してもらわない
        if (isReset == false && GameDataCache.MailList != null && GameDataCache.FriendRequestList != null)
        {
            yield return null;
            yield break;
        }

        ConnectorManager.getInstance.createConnectInstance<MessageList>(CONNECT_TYPE.GET_MAIL_LIST, "message/list",
            new List<P_GET>() { }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_MAIL_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_MAIL_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                MessageList res = cd.c.getResult<MessageList>();
                if (res != null)
                {
                    if(res.messageList != null)
                    {
                        // The two lists are updated independently, so a response that has messages
                        // but no requests keeps the old request list.
                        GameDataCache.MailList = res.messageList;
                    }
                    if (res.requestList != null)
                    {
                        // The request collection from the response is copied into a new List, so
                        // later changes to GameDataCache.FriendRequestList do not touch the
                        // response object.
                        GameDataCache.FriendRequestList = new List<DownloadFriendRequest>(res.requestList);
                    }
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Receives one message by id and leaves the result in the static
    /// MailList.messageRecieveResultData; there is no cache check and no final frame wait.
    /// </summary>
    public IEnumerator saveRecieveMessage(string msgId)
    {
        ConnectorManager.getInstance.createConnectInstance<MessageRecieveResult>(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE, "message/receive",
             new List<P_GET>() {
                    new P_GET(0, "msg_id", msgId)
            }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                MessageRecieveResult res = cd.c.getResult<MessageRecieveResult>();
                if (res != null)
                {                    
                    MailList.messageRecieveResultData = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }


    }

    /// <summary>
    /// ids is sent as a single parameter string and is passed on to the server unchanged; the
    /// combined result goes to MailList.messageRecieveAllResult.
    /// </summary>
    public IEnumerator saveRecieveMessageAll(string ids)
    {
        ConnectorManager.getInstance.createConnectInstance<MessageRecieveAllResult>(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE_ALL, "message/receive_all",
            new List<P_GET>() {
                    new P_GET(0, "ids", ids)
            }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE_ALL));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE_ALL);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                MessageRecieveAllResult res = cd.c.getResult<MessageRecieveAllResult>();
                if (res != null)
                {
                    MailList.messageRecieveAllResult = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Deletes one message on the server and stores the outcome in MailList.resultDeleteMessage;
    /// the local GameDataCache.MailList is not changed here.
    /// </summary>
    public IEnumerator saveDeleteMessage(string msgId)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(CONNECT_TYPE.SAVE_DELETE_MESSAGE, "message/delete",
            new List<P_GET>() {
                    new P_GET(0, "msg_id", msgId)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_DELETE_MESSAGE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_DELETE_MESSAGE);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectResultNotice res = cd.c.getResult<ConnectResultNotice>();
                if (res != null)
                {
                    MailList.resultDeleteMessage = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

    }

    /// <summary>
    /// Sends no parameters and stores the response, which is deserialized as a MessageDeleteList,
    /// in MailList.messageDeleteList.
    /// </summary>
    public IEnumerator saveDeleteMessageAll()
    {
        ConnectorManager.getInstance.createConnectInstance<MessageDeleteList>(CONNECT_TYPE.SAVE_DELETE_MESSAGE_ALL, "message/delete_all",
            new List<P_GET>() {
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_DELETE_MESSAGE_ALL));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_DELETE_MESSAGE_ALL);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                MessageDeleteList res = cd.c.getResult<MessageDeleteList>();
                if (res != null)
                {
                    MailList.messageDeleteList = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Accepts the target's friend request; the response type here is ConnectReturnCode, unlike the
    /// reject call, which uses ConnectResultNotice.
    /// </summary>
    public IEnumerator saveFriendPermit(string target)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectReturnCode>(CONNECT_TYPE.SAVE_FRIEND_PERMIT, "message/permit",
            new List<P_GET>() {
                    new P_GET(0, "target", target)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_FRIEND_PERMIT));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_FRIEND_PERMIT);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectReturnCode res = cd.c.getResult<ConnectReturnCode>();
                if (res != null)
                {
                    FriendRequestList.resultPermit = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Rejects the target's friend request and leaves the outcome in
    /// FriendRequestList.resultReject; GameDataCache.FriendRequestList itself is not changed.
    /// </summary>
    public IEnumerator saveFriendReject(string target)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(CONNECT_TYPE.SAVE_FRIEND_REJECT, "message/reject",
            new List<P_GET>() {
                    new P_GET(0, "target", target)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_FRIEND_REJECT));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_FRIEND_REJECT);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectResultNotice res = cd.c.getResult<ConnectResultNotice>();
                if (res != null)
                {
                    FriendRequestList.resultReject = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

    }

    /// <summary>
    /// Sends the new display name and hands the server's result to FactoryProfileScene.DLData; the
    /// local user status is not updated here.
    /// </summary>
    public IEnumerator saveUpdateUserName(string displayName)
    {
        ConnectorManager.getInstance.createConnectInstance<UpdateUserNameResult>(CONNECT_TYPE.SAVE_UPDATE_USER_NAME, "user_status/update_user_name",
            new List<P_GET>() {
                    new P_GET(0,"display_name",displayName)
               }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_UPDATE_USER_NAME));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_UPDATE_USER_NAME);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                UpdateUserNameResult res = cd.c.getResult<UpdateUserNameResult>();
                if (res != null)
                {
                    FactoryProfileScene.DLData = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// p_res is an optional output object. When one is given, each finished response is copied into
    /// it through copy; when it is null, the response is read and then thrown away.
    /// </summary>
    public IEnumerator saveCreateCharacter(string displayName, string inviteCode, CreateCharacterData p_res = null)
    {
        ConnectorManager.getInstance.createConnectInstance<CreateCharacterData>(CONNECT_TYPE.SAVE_CREATE_CHARACTER, "user_status/create_initialize_user_status",
            new List<P_GET>() {
                    new P_GET(0,"display_name",displayName),
                    new P_GET(0,"invite_code",inviteCode)
               }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_CREATE_CHARACTER));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_CREATE_CHARACTER);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                CreateCharacterData res = cd.c.getResult<CreateCharacterData>();
                if (p_res != null)
                {
                    p_res.copy(res);
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    /// <summary>
    /// Both slot arguments are sent as strings exactly as given, and the composition result is left
    /// in CompositionScene.DLData for the caller to read.
    /// </summary>
    public IEnumerator saveCompositionPowerUp(string baseSlotId, string subSlotIdStr)
    {
        ConnectorManager.getInstance.createConnectInstance<CompositionResultData>(CONNECT_TYPE.SAVE_COMPOSITION_POWER_UP, "composition/composition_power_up",
            new List<P_GET>() {
                    new P_GET(0,"baseSlotId",baseSlotId),
                    new P_GET(0,"subSlotIdStr",subSlotIdStr)
               }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.SAVE_COMPOSITION_POWER_UP));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.SAVE_COMPOSITION_POWER_UP);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                CompositionResultData res = cd.c.getResult<CompositionResultData>();
                if (res != null)
                {
                    CompositionScene.DLData = res;
                }

                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }

    public IEnumerator getMainStoryList(bool isReset)
    {
        //メインストーリーリストのキャッシュが存在していたらロードしない
        if(GameDataCache.mainStoryList.Count > 0 && isReset == false)
        {
            yield return null;
            yield break;
        }

        // メインストーリー一覧を取得
        ConnectorManager.getInstance.createConnectInstance<MainStoryList>(CONNECT_TYPE.GET_MAIN_STORY_LIST, "MainStory/get_main_story_list",
                    new List<P_GET>() {
                    }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_MAIN_STORY_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_MAIN_STORY_LIST);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                //レスポンスコードが0番なら成功でレスポンスを保存する
                MainStoryList res = cd.c.getResult<MainStoryList>();
                //メインストーリー一覧をGameDataCacheに保存
                if (res != null && res.mainStoryList != null)
                {
                    // The stored list is replaced by reference only when the response carries one.
                    GameDataCache.mainStoryList = res.mainStoryList;
                }
                ConnectorManager.getInstance.deleteConnection(cd);

            }
        }

        yield return null;
    }

    /// <summary>
    /// Sends the story id and status strings unchanged, and stores the outcome in
    /// OfficeKitchenetteStoryItem.resultReject; GameDataCache.mainStoryList is not refreshed here.
    /// </summary>
    public IEnumerator updateMainStoryProgress(string storyId, string status)
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(CONNECT_TYPE.UPDATE_MAIN_STORY_PROGRESS, "MainStory/update_main_story",
            new List<P_GET>() {
                    new P_GET(0, "story_id", storyId),
                    new P_GET(0, "status", status)
           }, isViewIndicator);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.UPDATE_MAIN_STORY_PROGRESS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.UPDATE_MAIN_STORY_PROGRESS);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                ConnectResultNotice res = cd.c.getResult<ConnectResultNotice>();
                if (res != null)
                {
                    OfficeKitchenetteStoryItem.resultReject = res;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }
    }
}
