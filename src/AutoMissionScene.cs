/*
 * Runs the auto-mission screen, where characters are sent out on timed missions. On load it
 * fetches a UI atlas, copies the cached mission data into a list, sorts it, and gives it to a
 * paging list whose extra last row is a bulk-action button. Rows call the push methods, which
 * start coroutines that send start, result-report or stamina-skip requests, write the server's
 * reply into GameDataCache and the row items, and then redraw those rows. Every such coroutine
 * shares the IsTransition flag: it returns at once if the flag is set, sets it, and clears it
 * before finishing. A second panel for choosing a character reuses the same back button by
 * swapping its click handler, and yes/no popups report back through pushYes and pushNo into
 * isPopupYes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// ==================================
// オートミッションシーン管理
// ==================================
public class AutoMissionScene : Scene
{
	//メインウィンドウのトゥイーナー
	[SerializeField] private MultiTweenerController missionTweener;
	//キャラクターリストのトゥイーナー
	[SerializeField] private MultiTweenerController clistTweener;
    //キャラクターリスト内画面のトゥイーナー
    [SerializeField] private MultiTweenerController mainTweener;
    //お知らせなどを表示するポップアップ
    [SerializeField] private PopupSimple popupShop;
    //汎用のポップアップ
    [SerializeField] private PopupSimple commonPopup;
    //はいいいえつきのポップアップ
    [SerializeField] private PopupYesNo popupYesNo;
    //結果の出力を行うポップアップ
    [SerializeField] private AutoMissionResultPopup popupResult;
    //終了時にCRの確認を促すポップアップ
    [SerializeField] private PopupYesNo popupOver;
	//キャラクターリストのページ管理
	[SerializeField] private PageManager pageManager;
    //ページ管理されるプレハブ
    [SerializeField] private GameObject itemPrefab;
    //戻るボタン
    [SerializeField] private UIButton backButton;
    //タイトルの画像
    [SerializeField] private UISprite titleTexture;
    //ソートボタン
    [SerializeField] private GameObject sortButton;
    //タイトルのアイコン
    [SerializeField] private GameObject titleIcon;
    //家電少女選択用のコントローラー
    [SerializeField] private CharacterSelect characterSelect;
    //出撃時の演出を行うオブジェクト
    [SerializeField] private GameObject startAnimationObject;
    //最後に押されたアイテムの情報
    private AutoMissionItem selectedItem;
    //最後に押されたアイコンのオブジェクト
    private IconBase selectedIcon;
    //キャラクターリストのアトラス
    private UIAtlas missionListAtlas;
    //一括ボタンのスコープ
    private AutoMissionItem buttonItem;
    //今表示しているアイテムリスト
    [SerializeField] private List<AutoMissionData> missionList = new List<AutoMissionData>();
    //表示しているアイテムリストの管理用
    [SerializeField] private Dictionary<ulong, AutoMissionItem> missionItemList = new Dictionary<ulong, AutoMissionItem>();
    //詳細画面かどうか
    [SerializeField] private bool isDetail = false;
    //画面遷移中かどうか
    [SerializeField] private bool isTransition = false;
    //ポップアップで「はい」を選んだかどうか
    [SerializeField] private bool isPopupYes = false;
    //出撃演出が終わっているかどうか
    [SerializeField] private bool isAnimationEnd = false;

    //アトラスを外部ゲッター
    public UIAtlas MissionListAtlas { get { return missionListAtlas; } }
    //画面遷移中のアクセサ
    public bool IsTransition
    {
        get
        {
            return isTransition;
        }
        // Setting the flag also sets fButtonEnable to the opposite value, so buttons are disabled
        // for as long as any transition or request coroutine is running.
        set
        {
            isTransition = value;
            fButtonEnable = !value;
        }
    }

    //初期化処理
    protected override void Initialize()
    {
        //ヘッダーとフッターを下部で読み込むように設定
        SceneManager.Instance.SetAdditiveScene("headerandfooter");

        //ページ管理にデータセッターを追加
        pageManager.DataSetter = dataSetter;
    }

    //ロード処理
    protected override IEnumerator LoadCoroutine()
    {
        //必要なアセットバンドルを読み込み
        SceneManager.Instance.multiLoad(33554569ul, 33554432ul);

        //CONNECTIONが全部消えるの待ち
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        //キャラクターリスト用のアトラスをロード
        yield return StartCoroutine(loadMissionUIAtlas());

        //データ表示用のリスト初期化
        missionList = new List<AutoMissionData>();
        //管理中のオートミッションデータからデータ取得
        foreach (AutoMissionData data in GameDataCache.AutoMissionList.Values)
        {
            //リストに情報を追加
            missionList.Add(data);
        }

        //データを描画
        yield return StartCoroutine(createAutoMissionList());

        //シーンを開始
        missionTweener.Play(true);

        //演出終了待ち
        yield return StartCoroutine(missionTweener.WaitTween());

        // fButtonEnable is only set to true after this tutorial coroutine returns, so the buttons
        // stay unusable while it runs.
        yield return StartCoroutine(startSimpleTutorial("tutorial_automission", "automission", 3));

        //ボタン押せるように
        fButtonEnable = true;
    }
 
    //データセットされたらUIの初期化
    public override void NotifyChanged()
    {
        //ヘッダーフッターの設定
        onCreateHeaderAndFooter();
        //画面のフェードイン
        OverlayUIController.FadeIn(0.3f);
        //アイコンのロックアイコンを更新
        if (selectedIcon != null)
        {
            // selectedIcon is only set by detailSceneTransition, so this refreshes the icon's lock
            // mark from the card's lock_status when the screen is shown again after the detail
            // scene; a value of 1 shows the lock.
            IconCardParameter ip = selectedIcon.gameObject.GetComponent<IconCardParameter>();
            MenuCardParam cp = ip == null ? null : ip.getMenuCardParam();
            if (cp != null)
            {
                selectedIcon.setAttribute(IconAttribute.AttributeType.LOCK, cp.lock_status == 1);
            }
            // The reference is dropped after use, so the refresh happens once for each visit to
            // the detail screen.
            selectedIcon = null;
        }
    }

    //フッターボタンの更新
    public override void onCreateHeaderAndFooter()
    {
        //ヘッダーフッター読み込まれるまで通す
        HeaderAndFooterScene headerAndFooterSceneComponent = SceneManager.Instance.getHeaderFooterScene();
        // The header/footer scene loads additively and can still be null here; in that case the
        // navigation message is simply skipped.
        if (headerAndFooterSceneComponent != null)
        {
            //お知らせメッセージ表示
            headerAndFooterSceneComponent.setNavigateMessage(
                "家電少女を出張させることができます。"
                );
        }
    }


    //リストの各アイテムの情報を入力する
    private void dataSetter(GameObject obj, int index)
    {
        //管理数が多い場合終了
        if(missionList.Count < index)
        {
            // The page manager is sized to missionList.Count + 1, so valid indices run from 0 to
            // Count and only indices above Count are ignored. For example, with 3 missions,
            // indices 0–2 are mission rows and index 3 is the bulk button.
            return;
        }
        //embersionItemを管理する
        AutoMissionItem embersionItem = obj.GetComponent<AutoMissionItem>();
        //リストの一番最後なら一括設定ボタンとする
        if (missionList.Count == index)
        {
            // The extra last slot gets no mission data and is kept as buttonItem, which
            // notifyModelChanged later refreshes.
            embersionItem.initialize(null, this);
            buttonItem = embersionItem;
        }
        else
        {
            // The row is then registered by ManageId so the bulk actions can find it. If an id is
            // already present, the first row stored under it stays in the dictionary.
            embersionItem.initialize(missionList[index], this);
            //辞書に管理するキーがない場合は追加する
            if (!missionItemList.ContainsKey(embersionItem.Mission.ManageId)) missionItemList.Add(embersionItem.Mission.ManageId, embersionItem);
        }
    }

    //お手柄と出張情報描画
    public IEnumerator createAutoMissionList()
    {
        // With no missions the page manager is never initialized, so the bulk-button row is not
        // created either.
        if (missionList == null || missionList.Count <= 0) yield break;
        //ソート番号順に並べる
        missionList.Sort
        (
            delegate(AutoMissionData a, AutoMissionData b)
            {
                // Rows are ordered by SortNo, and ties go by ManageId ascending. For example,
                // (SortNo 2, id 5), (1, 9), (2, 3) sorts to (1, 9), (2, 3), (2, 5).
                int res = a.SortNo.CompareTo(b.SortNo);
                //同じソート番号なら管理No昇順
                if (res == 0)
                {
                    res = a.ManageId.CompareTo(b.ManageId);
                }


                return res;
            }
        );

		// One page item more than the mission count, to hold the bulk-action button that
		// dataSetter places at index Count.
		yield return StartCoroutine ( pageManager.Initialize( missionList.Count + 1 ,itemPrefab));
    }

    //ホームへ戻るボタン
    public void pushBackHome()
    {
        //SE再生
        SoundManager.Instance.PlaySE("SE_Common1", 0.5f);

        StartCoroutine(backHomeTransition());
    }
    
    //戻るボタン
    public void pushBackMissionList()
    {
        //SE再生
        SoundManager.Instance.PlaySE("SE_Common1", 0.5f);

        StartCoroutine(backMissionListTransition());
    }

    //出撃ボタン
    public void pushStart(AutoMissionItem mission)
    {
        // Wraps the single row in an array so single and bulk start share sendStart, which still
        // checks SlotId and state for each item.
        StartCoroutine(sendStart(new AutoMissionItem[] { mission }));
    }

    //一括出撃ボタン
    public void pushAllStart()
    {
        List<AutoMissionItem> sendItem = new List<AutoMissionItem>();
        // Collects every registered row in SETTING state; sendStart then also drops rows that have
        // no SlotId.
        foreach (AutoMissionItem item in missionItemList.Values)
        {
            if (item.State == AppDefine.MissionState.SETTING)
            {
                sendItem.Add(item);
            }
        }

        StartCoroutine(sendStart(sendItem.ToArray()));
    }

    //結果報告ボタン
    public void pushReslut(AutoMissionItem mission)
    {
        StartCoroutine(sendResult(new AutoMissionItem[]{mission}));
    }

    //一括結果報告ボタン
    public void pushAllResult()
    {
        List<AutoMissionItem> sendItem = new List<AutoMissionItem>();
        // Collects rows in FINISH state for a bulk report; sendResult repeats the state check and
        // also requires a SlotId.
        foreach (AutoMissionItem item in missionItemList.Values)
        {
            if (item.State == AppDefine.MissionState.FINISH)
            {
                sendItem.Add(item);
            }
        }
        
        StartCoroutine(sendResult(sendItem.ToArray()));
    }

    //指定時間ですぐ出撃結果知らせるボタン
    public void pushSkip(AutoMissionItem mission)
    {
        StartCoroutine(sendSkip(new AutoMissionItem[] { mission }));
    }

    //指定時間ですぐ一括出撃結果知らせるボタン
    public void pushAllSkip()
    {
        List<AutoMissionItem> sendItem = new List<AutoMissionItem>();
        // Collects rows in START state, which are the only ones sendSkip counts toward remaining
        // time.
        foreach (AutoMissionItem item in missionItemList.Values)
        {
            if (item.State == AppDefine.MissionState.START)
            {
                sendItem.Add(item);
            }
        }

        StartCoroutine(sendSkip(sendItem.ToArray()));
    }

    //家電少女選択誘導
    public void pushCharacterSelect(AutoMissionItem data)
    {
        StartCoroutine(characterSelectTransition(data));
    }

    //一括出撃ボタンのバッジを表示
    public void notifyModelChanged()
    {
        // buttonItem stays null until dataSetter has filled the last page index.
        if (buttonItem != null)
        {
            buttonItem.buttonChangeModel();
        }
    }

    //一括出撃ボタン押せるか？問い合わせ
    public bool isAllStart()
    {
        //SETTING状態がある場合はtrue
        bool flag = false;
        // Stops at the first row in SETTING state; an empty dictionary gives false.
        foreach (KeyValuePair<ulong, AutoMissionItem> mission in missionItemList)
        {
            if (mission.Value.State == AppDefine.MissionState.SETTING)
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    //一括選択ボタンで相談するのは外部のstateより，全部のstateのほうが，フッターの出撃Iconと一致するようにした
    public AppDefine.MissionState getAllMissionState()
    {
        //とりあえずfinishがあれば上書きするので準備，しとく
        AppDefine.MissionState ret_val = AppDefine.MissionState.EMPTY;
        //STARTがあるかないか
        bool start_flag = false;
        //全部のstateを調査
        foreach (KeyValuePair<ulong, AutoMissionItem> mission in missionItemList)
        {
            //finish見つかったら即finish
            if (mission.Value.State == AppDefine.MissionState.FINISH)
            {
                // FINISH wins as soon as one row has it. Otherwise any START gives START, and with
                // neither the result is EMPTY. For example, states {SETTING, START} give START,
                // while {START, FINISH} return FINISH from inside the loop.
                return AppDefine.MissionState.FINISH;
            }
            if (mission.Value.State == AppDefine.MissionState.START)
            {
                start_flag = true;
            }
        }
        //finishでないけどstartあったならstart
        if (start_flag) ret_val = AppDefine.MissionState.START;
        //どっちもなければ以下略
        return ret_val;
    }

    //選んだことをいう
    public void pushSelect(MenuCardParam param)
    {
        // selectedItem is set by characterSelectTransition. If it is null, nothing changes and the
        // screen just returns to the mission list.
        if (selectedItem != null)
        {
            //設定処理
            List<AutoMissionData> setDataList = GameDataCache.settingAutoMissionByInstanceId(param.instanceId);
            //やる場合
            if (setDataList.Count > 0)
            {
                //変更前の奴を取り消し
                foreach (var setData in setDataList)
                {
                    // Other missions that currently hold the chosen character in set state (Status
                    // 1) are reset and their rows redrawn, so the character ends up set on the
                    // selected mission only.
                    if (setData.Status == 1)
                    {
                        setData.InstanceId = 0;
                        setData.SlotId = 0;
                        setData.Status = 0;
                        if (missionItemList.ContainsKey(setData.ManageId))
                        {
                            missionItemList[setData.ManageId].changeModel();
                        }
                    }
                }
            }
            //データの変更
            selectedItem.Mission.InstanceId = param.instanceId;
            selectedItem.Mission.SlotId = param.slotId;
            selectedItem.Mission.Status = 1;

            // Redraws the selected row after its mission data has been given the new character and
            // slot.
            selectedItem.changeModel();
        }
        //戻る
        StartCoroutine(backMissionListTransition());
    }

    //詳細ボタン
    public void pushDetail(MenuCardParam param, IconBase icon)
    {
        StartCoroutine(detailSceneTransition(param, icon));
    }

    //家電少女選択へ
    IEnumerator characterSelectTransition(AutoMissionItem data)
    {
        // Same guard as the other transitions: a second tap while one is running is ignored.
        if (IsTransition) yield break;
        IsTransition = true;
        //このアイテムの決定をする
        selectedItem = data;
        //ウィンドウを消す
        missionTweener.Play(false);
        //終わるまで待つ
        yield return StartCoroutine(missionTweener.WaitTween());

        //ヘッダフッタで表示内容を変更
        HeaderAndFooterScene headerAndFooterSceneComponent = SceneManager.Instance.getHeaderFooterScene();
        //ヘッダーフッター読み込まれるまで通す
        if (headerAndFooterSceneComponent != null)
        {
            //お知らせメッセージ表示
            headerAndFooterSceneComponent.setNavigateMessage("出張する家電少女を選択してください。");
        }

        //戻るボタンの処理を変更させる
        setSortIconActive(true);
        // While the character list is open, the back button returns to the mission list instead of
        // home; backMissionListTransition restores the home handler.
        backButton.onClick.Clear();
        backButton.onClick.Add(new EventDelegate(() => pushBackMissionList()));

        //初期化を行う
        yield return StartCoroutine(characterSelect.initialize(this));

        //ウィンドウを出す
        clistTweener.Play(true);

        //終わるまで待つ
        yield return StartCoroutine(clistTweener.WaitTween());

        // The flag is cleared only after the character list's show tween has finished, so buttons
        // stay disabled for the whole animation.
        IsTransition = false;

    }

    //ホームへの遷移
    IEnumerator backHomeTransition()
    {
        // The mission window is hidden before the scene switch so its exit tween plays in full.
        if (IsTransition) yield break;
        IsTransition = true;

        //ウィンドウを消す
        missionTweener.Play(false);

        //終わるまで待つ
        yield return StartCoroutine(missionTweener.WaitTween());

        //遷移
        SceneManager.Instance.SetNextSceneAdditive("home",true);
        // The flag is cleared right after asking SceneManager for the home scene.
        IsTransition = false;
    }

    //自動出撃遷移
    IEnumerator backMissionListTransition()
    {
        // Reverses characterSelectTransition: hides the character list, restores the navigation
        // message, hides the sort button and shows the title icon again.
        if (IsTransition) yield break;
        IsTransition = true;
        //ウィンドウを消す
        clistTweener.Play(false);
        //終わるまで待つ
        yield return StartCoroutine(clistTweener.WaitTween());

        //ヘッダフッタで表示内容を変更
        HeaderAndFooterScene headerAndFooterSceneComponent = SceneManager.Instance.getHeaderFooterScene();
        //ヘッダーフッター読み込まれるまで通す
        if (headerAndFooterSceneComponent != null)
        {
            //お知らせメッセージ表示
            headerAndFooterSceneComponent.setNavigateMessage("家電少女を出張させることができます。");
        }
        //戻るボタンの処理を変更させる
        setSortIconActive(false);
        backButton.onClick.Clear();
        // Restores the back button's original target, which is going home.
        backButton.onClick.Add(new EventDelegate(() => pushBackHome()));

        //ウィンドウを出す
        missionTweener.Play(true);

        //終わるまで待つ
        yield return StartCoroutine(missionTweener.WaitTween());
        // Cleared only after the mission window's show tween has finished.
        IsTransition = false;
    }

    //家電少女詳細推移
    public IEnumerator detailSceneTransition(MenuCardParam menuCardParam, IconBase icon)
    {
        // The detail scene reads these static fields to know which card to show and which scene to
        // return to.
        if (IsTransition) yield break;
        IsTransition = true;
        //家電少女画面への移動
        CharacterDetailScene.backSceneName = "AutoMission";
        CharacterDetailScene.s_MenuCardParam = menuCardParam;
        // The fade-out is awaited before the scene switch; the matching fade-in happens in
        // NotifyChanged.
        OverlayUIController.FadeOut(0.15f);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        // Kept so NotifyChanged can update this icon's lock mark when the screen comes back.
        selectedIcon = icon;
        //遷移
        SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
        IsTransition = false;
    }

    //出撃
    IEnumerator sendStart(AutoMissionItem[] missionItems)
    {
        // Builds the request from rows that are in SETTING state and have a SlotId, in the form
        // "ManageId:SlotId" joined by commas. For example, rows (10, slot 2) and (12, slot 5) give
        // "10:2,12:5".
        if (IsTransition) yield break;
        IsTransition = true;
        
        //送信するデータをまずは作る
        string message = string.Empty;
        foreach (var item in missionItems)
        {
            //状態が設定中でスロットIDがあるやつだけ
            if (item.Mission.SlotId > 0 && item.State == AppDefine.MissionState.SETTING)
            {
                message += (message.Length > 0 ? "," : string.Empty) + item.Mission.ManageId + ":" + item.Mission.SlotId;
            }
        }
        // When no row qualifies, the coroutine clears the flag and stops without sending anything.
        if (message.Length <= 0)
        {
            IsTransition = false;
            yield break;
        }

        //データ取得APIへ問い合わせ
        ConnectorManager.getInstance.createConnectInstance<AutoMissionStart>(
            142,
            "auto_mission/start_mission",
            new List<P_GET>
            {
                new P_GET(0,"ms", message),
            },
            true, string.Empty, false, true);

        // The connection created with id 142 is awaited by that same id. If several finished
        // connections come back, the loop keeps the last one's result.
        AutoMissionStart result = null;
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(142));
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(142);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                result = c.c.getResult<AutoMissionStart>();
            }
        }

        // Each updated mission from the server goes into the cache and replaces the Mission of the
        // first sent row with the same ManageId.
        if (result != null && result.UpdateMissionList != null)
        {
            //データ更新
            foreach (var item in result.UpdateMissionList)
            {
                //キャッシュにセット
                GameDataCache.setAutoMissionData(item);
                //リスト情報更新
                foreach (var missionItem in missionItems)
                {
                    if (missionItem.Mission != null && missionItem.Mission.ManageId == item.ManageId)
                    {
                        missionItem.Mission = item;
                        break;
                    }
                }
            }

            //キャラクターボイス再生
            int iTarget = UnityEngine.Random.Range(0, missionItems.Length);
            MenuCardParam cp = GameDataCache.getMenuCardParamByInstanceId(missionItems[iTarget].Mission.InstanceId);
            if (cp != null)
            {
                //マスターデータがない場合は取りに行く
                if (cp.master == null) yield return StartCoroutine(GameDataCache.getMasterDataByManageId(cp.manageId, (getResult) => { cp.master = getResult; }));
                if (cp.master != null) yield return StartCoroutine(loadAndPlayVoice(cp.master.resource_voice));
            }

            //演出を描画
            yield return StartCoroutine(playStartAnimation());
            //リスト譲歩更新
            yield return StartCoroutine(listUpdateAndAnimation(missionItems));
        }
        else
        {
            // On a null or empty reply, no data or rows change; the flag is still cleared below.
            MBEDebug.LogError("auto_mission start_mission api is error");
        }
        IsTransition = false;
    }

    //結果報告
    IEnumerator sendResult(AutoMissionItem[] missions)
    {
        if (IsTransition) yield break;
        IsTransition = true;
        
        //送信するデータをまずは作る
        string message = string.Empty;
        // Only rows in FINISH state with a SlotId are reported, as comma-joined ManageIds. count
        // tracks how many were included.
        int count = 0;
        //全件報告かどうかのフラグ
        int isAll = 0;
        foreach (var item in missions)
        {
            //状態が完了でスロットIDがあるやつだけ
            if (item.Mission.SlotId > 0 && item.State == AppDefine.MissionState.FINISH)
            {
                message += (message.Length > 0 ? "," : string.Empty) + item.Mission.ManageId;
                ++count;
            }
        }
        //送信しない場合
        if (message.Length <= 0)
        {
            IsTransition = false;
            yield break;
        }
        //調べた数が管理データ数と同じならallフラグ立てとく
        isAll = (count == missionList.Count ? 1 : 0);

        //データ取得APIへ問い合わせ
        ConnectorManager.getInstance.createConnectInstance<AutoMissionResult>(
           144,
           "auto_mission/end_mission",
           new List<P_GET>
            {
                new P_GET(0,"ms", message),
                new P_GET(0,"all", isAll.ToString()),
            },
           true, string.Empty, false, true);

        AutoMissionResult result = null;
        // The request uses connection id 144 and is awaited by that id; as in sendStart, the last
        // finished result is kept.
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(144));
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(144);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                result = c.c.getResult<AutoMissionResult>();
            }
        }

        // Result 1 with a result list counts as success. Result 99 or a null reply leads to the
        // return-to-title path, and other values above 1 open popupOver. Any other value leaves
        // the screen unchanged.
        bool is_error = false;
        //受け取った結果
        if (result != null)
        {
            //成功
            if (result.Result == 1 && result.MissionResultDataList != null)
            {
                // Set if any single mission came back GREAT, which turns the popup title into the
                // yellow great-success text.
                bool is_great = false;
                //お知らせのためのデータ更新
                foreach (AutoMissionReslutData data in result.MissionResultDataList)
                {
                    //管理データ更新
                    if (data.UpdateMissionData != null)
                    {
                        //キャッシュにセット
                        GameDataCache.setAutoMissionData(data.UpdateMissionData);

                        //リスト情報更新
                        foreach (var missionItem in missions)
                        {
                            if (missionItem.Mission != null && missionItem.Mission.ManageId == data.UpdateMissionData.ManageId)
                            {
                                missionItem.Mission = data.UpdateMissionData;
                                break;
                            }
                        }

                        //マスターレコード無い場合取りに行く
                        MenuCardParam cp = GameDataCache.getMenuCardParamByInstanceId(data.UpdateMissionData.InstanceId);
                        // Missing master records are fetched one after another, each awaited,
                        // before moving on to the user-status update.
                        if (cp != null && cp.master == null)
                        {
                            //マスターデータがない場合は取りに行く
                            yield return StartCoroutine(GameDataCache.getMasterDataByManageId(cp.manageId,
                                (master) =>
                                {
                                    cp.master = master;
                                }
                            ));
                        }
                    }

                    //結果お知らせ用演出ポップアップに必要なものを取得
                    yield return StartCoroutine(updateUserStatus(data));

                    //大成功フラグ処理
                    if (data.Result == AutoMissionReslutData.ResultType.GREAT)
                    {
                        // Once set, the flag stays true for the rest of the loop.
                        is_great = true;
                    }
                }

                //フッター更新報酬が増えるかもしれない
                HeaderAndFooterScene headerAndFooterScene = SceneManager.Instance.getHeaderFooterScene();
                // The header is refreshed only after updateUserStatus has added every mission's
                // drops, so it shows the totals.
                headerAndFooterScene.setMoney(GameDataCache.GUserStatus.gmoney);
                headerAndFooterScene.setAccountingStoneNum(GameDataCache.getStoneNum());
                //フッターアイコンの数を再集計
                StartCoroutine(headerAndFooterScene.footer.other.UpdateAutoMissionCount());

                // Clears whatever the popup showed last time before loading the new results and
                // opening it.
                popupResult.deleteObject();
                popupResult.setParameter(result);
                popupResult.Open((is_great? popupResult.addColorAttributeString(Color.yellow,"出張大成功") : "出張成功"));

                //リスト譲歩更新
                yield return StartCoroutine(listUpdateAndAnimation(missions));
                
            }
            else if (result.Result == 99)
            {
                is_error = true;
            }
            else if (result.Result > 1)
            {
                //公式のエラー情報を提示
                popupOver.Open();
            }

        }
        else
        {
            is_error = true;
        }

        // The error popup is waited on until it closes, and only then does the game return to the
        // Start scene.
        if (is_error == true)
        {
            MBEDebug.LogError("auto_mission end_mission api is error");
            popupShop.Open("", "出張完了時に不整合が発生した為\nタイトルに戻ります");
            while (popupShop.IsOpen) yield return null;
            SceneManager.Instance.SetNextScene("Start");
        }
        IsTransition = false;
    }

    //ユーザーステータス更新
    IEnumerator updateUserStatus(AutoMissionReslutData result)
    {
        //家電取得
        if (result.UpdateMenuCardParam != null)
        {
            // Adds a changed card into the cache's slot data.
            GameDataCache.setCardSlotParam(result.UpdateMenuCardParam);
        }

        if (result.DropMenuCardParamList != null)
        {
            // Each dropped card gets its master record, awaited, before it is added to the cache.
            foreach (MenuCardParam cp in result.DropMenuCardParamList)
            {
                //家電の情報を追加
                yield return StartCoroutine(GameDataCache.getMasterDataByManageId(cp.mid, (p) => cp.master = p));
                GameDataCache.setCardSlotParam(cp);
            }
        }

        //アイテムは取りに行く
        if (result.DropItemList != null)
        {
            foreach (var item in result.DropItemList)
            {
                //既にあるデータなら数加算
                if (GameDataCache.itemList.ContainsKey(item.manageId))
                {
                    // Items already held have the dropped count added; new items are stored as a
                    // fresh entry.
                    GameDataCache.itemList[item.manageId].count += item.count;
                }
                else
                {
                    GameDataCache.setItemData(item);
                }
            }
        }

        // Currency drops are added to the cached user status; sendResult then reads the money and
        // stone totals for the header.
        GameDataCache.addStoneNum(result.DropWallet, false);
        GameDataCache.GUserStatus.gmoney += result.DropGold;
        GameDataCache.GUserStatus.gpoint += result.DropGachaPoint;
        GameDataCache.GUserStatus.star += result.DropStar;
    }

    //指定時間ですぐ出撃結果知らせる
    IEnumerator sendSkip(AutoMissionItem[] missions)
    {
        if (IsTransition) yield break;
        IsTransition = true;
        // time is the total remaining seconds across rows in START state. Each row's remainder is
        // clamped at 0, so a mission already past its end time adds nothing.
        int time = 0;
        //送信するデータをまずは作る
        string message = string.Empty;
        foreach (AutoMissionItem item in missions)
        {
            if (item.State != AppDefine.MissionState.START) continue;

            int temp_time = (int)(item.CompleteTime - UnixTime.getUnixTime(System.DateTime.Now));
            time += Mathf.Max(0, temp_time);

            if (item.Mission.SlotId > 0)
            {
                // Only rows in START state that have a SlotId go into the request; rows in other
                // states were skipped by the continue above.
                message += (message.Length > 0 ? "," : string.Empty) + item.Mission.ManageId;
            }
        }
        time = Mathf.Max(0, time);
        // If nothing has time remaining, the coroutine returns without asking the player.
        if (time <= 0)
        {
            IsTransition = false;
            yield break;
        }

        // The stamina cost is the remaining time divided by AutoMissionStaminaBase, rounded up,
        // and never lower than the number of rows passed in. For example, with a base of 600 and
        // remainders of 700 and 200, 900 / 600 = 1.5 becomes 2; with three rows passed, the cost
        // becomes 3.
        float tnum = (float)time / GameDataCache.AutoMissionStaminaBase;
        int Num = Mathf.CeilToInt(tnum);
        MBEDebug.Log("time:" + time + " base:" + GameDataCache.AutoMissionStaminaBase + " tnum:" + tnum + " num:"+Num);
        Num = Mathf.Max(missions.Length, Num);
        string title = "体力消費で完了";
        string body = "体力を" + Num + "消費して\n出張を完了させますか？";
        // The bulk wording is chosen whenever more than one row was passed, even if only one of
        // them is in START state.
        if (missions.Length > 1)
        {
            title = "体力消費で一括完了";
            body = "体力を" + Num + "消費して\n出張を一括完了させますか？";
        }

        //はい、かいいえ
        popupYesNo.Open(title, body, gameObject, "pushYes", "pushNo");
        while (popupYesNo.IsOpen) yield return null;
        // The popup calls pushYes or pushNo by name on this object; isPopupYes is read only after
        // the popup has closed.
        if(isPopupYes == false)
        {
            IsTransition = false;
            yield break;
        }

        // The cost is checked against maximum stamina, so a cost above the cap is refused here. A
        // lack of current stamina is handled below when the server answers STAMINA_SHORTAGE.
        if (GameDataCache.GUserStatus.staminaMax < Num)
        {
            commonPopup.Open("体力不足", "出張完了に必要な体力が足りません。");
            IsTransition = false;
            yield break;
        }

        //データ取得APIへ問い合わせ
        ConnectorManager.getInstance.createConnectInstance<AutoMissionSkip>(
            143,
            "auto_mission/skip_mission",
            new List<P_GET>
            {
                new P_GET(0,"ms", message),
            },
            true, string.Empty, false, true);

        AutoMissionSkip result = null;
        // The request uses connection id 143 and is awaited by that id, and the last finished
        // result is kept.
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(143));

        //取り直し
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(143);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                result = c.c.getResult<AutoMissionSkip>();
            }
        }

        //エラーなら終了
        if (result == null)
        {
            // A null reply logs the error and ends here, without changing any data.
            MBEDebug.LogError("auto_mission skip_mission api is error");
            IsTransition = false;
            yield break;
        }

        //受け取った結果によって変える
        switch ((AppDefine.MissionResultType)result.Result)
        {
            //成功の場合は時間更新，リスト更新,各種APIより引っ張ってきてた情報の更新
            case AppDefine.MissionResultType.SUCCESS:

                //データ更新
                foreach (AutoMissionData data in result.UpdateMissionList)
                {
                    //キャッシュにセット
                    GameDataCache.setAutoMissionData(data);

                    //リスト情報更新
                    foreach (var missionItem in missions)
                    {
                        // Same update as in sendStart: the first sent row with a matching ManageId
                        // takes the new data.
                        if (missionItem.Mission != null && missionItem.Mission.ManageId == data.ManageId)
                        {
                            missionItem.Mission = data;
                            break;
                        }
                    }
                }
                yield return StartCoroutine(listUpdateAndAnimation(missions));


                //フッターの出撃流通ポイントを更新
                HeaderAndFooterScene headerAndFooterScene = SceneManager.Instance.getHeaderFooterScene();
                //ヘッダーフッター読み込まれるまで通す
                if (headerAndFooterScene != null)
                {
                    // The header/footer data from the reply replaces the cached copy before the UI
                    // is redrawn from it; this is skipped if the header scene isn't loaded.
                    GameDataCache.HFData = result.hfd;
                    headerAndFooterScene.updateHeaderFooterUI();
                }

                break;
            case AppDefine.MissionResultType.STAMINA_SHORTAGE:

                //体力不足。体力回復のショップを引っ張ってくる
                ShopInfo info = GameDataCache.getShopByCategory(2);
                if(info != null)
                {
                    yield return StartCoroutine(staminaRecovery(info));
                }
                else
                {
                    MBEDebug.LogError("stamina shop is null");
                }

                break;
            default:
                // Any other result type is only logged, and the rows stay as they were.
                MBEDebug.LogError("auto_mission skip_mission api error type:" + (AppDefine.MissionResultType)result.Result);
                break;
        }
        IsTransition = false;
    }

    //ポップアップ関連
    void pushYes()
    {
        // Called by name from the yes/no popups; sendSkip and staminaRecovery read the flag after
        // the popup closes.
        isPopupYes = true;
    }

    void pushNo()
    {
        isPopupYes = false;
    }

    //バナー変更
    void setSortIconActive(bool isActive)
    {
        //タイトルアイコン変更
        titleIcon.SetActive(!isActive);

        // The title icon and the sort button are always in opposite states: the sort button shows
        // only while the character list is open.
        sortButton.SetActive(isActive);
    }

    //リストのギャラリーに表示ュするアイコンのアトラスを読む
    IEnumerator loadMissionUIAtlas()
    {
        // The atlas is loaded only once. If the prefab could not be found, it stays null and the
        // next call tries again.
        if (missionListAtlas != null) yield break;

        //アトラスがダウンロードされているか
        yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled("AutoMission/AutoMissionUIAtlas.ast", "AutoMissionUI", typeof(GameObject)));
        GameObject AtlasPrefab = AssetBundleManager.Instance.GetAsset("AutoMission/AutoMissionUIAtlas.ast", "AutoMissionUI", typeof(GameObject)) as GameObject;
        if (AtlasPrefab != null)
        {
            missionListAtlas = AtlasPrefab.GetComponent<UIAtlas>();
        }
    }

    //ボイス再生
    IEnumerator loadAndPlayVoice(string resource)
    {
        // The voice set is loaded before playback, because PlayRandomVoice chooses from the loaded
        // clips for this situation.
        yield return StartCoroutine(SoundManager.Instance.SoundLoad(resource, new SoundManager.SituationType[] { SoundManager.SituationType.btattack }, true));
        SoundManager.Instance.PlayRandomVoice(resource, SoundManager.SituationType.btattack, 0.5f, true, 0f);
    }

    //演出再生
    IEnumerator playStartAnimation()
    {
        // The flag is reset before the animation object is enabled, so a true value left from a
        // previous run cannot end this wait at once.
        isAnimationEnd = false;
        startAnimationObject.SetActive(true);
        //演出終わるまで待機
        while (!isAnimationEnd) yield return null;
        // Disabled after the animation event fires, so the object is ready to be enabled again for
        // the next start.
        startAnimationObject.SetActive(false);
    }

    //リスト更新演出
    IEnumerator listUpdateAndAnimation(AutoMissionItem[] items)
    {
        foreach (AutoMissionItem item in items)
        {
            // Redraws each row from its current Mission data. Nothing is waited on, so the
            // coroutine ends in the same frame.
            item.changeModel();
        }
        yield break;
    }

    //アニメーションのイベントに設定
    void animationEnd()
    {
        // Called from an animation event on the start animation; it ends the wait in
        // playStartAnimation.
        isAnimationEnd = true;
    }

    //家電石消費処理
    IEnumerator staminaRecovery(ShopInfo shopInfo)
    {
        //家電石買う
        SaleItemInfo sale_item_info = null;

        // Only the first sale item of the shop is used, because the loop breaks after one pass;
        // price is that item's price.
        int price = 0;
        //お知らせのために情報集計
        foreach (SaleItemInfo sale_item in shopInfo.saleItemList)
        {
            price += sale_item.price;
            sale_item_info = sale_item;
            break;
        }
        //商品がなかったら終了，エラーが出るかもだし
        if (sale_item_info == null)
        {
            // A shop with no sale items ends here without asking the player.
            yield break;
        }

        //お知らせ
        string title = "体力が不足しています";
        string body = "家電石を" + price + "個消費して体力を全回復させることができます";

        //はい、かいいえ
        popupYesNo.Open(title, body, gameObject, "pushYes", "pushNo");
        while (popupYesNo.IsOpen) yield return null;

        // If the player says no, the coroutine stops. If they say yes but have fewer stones than
        // the price, they are sent to the stone shop and the coroutine stops.
        if (isPopupYes)
        {
            //持ってない
            if (price > GameDataCache.getStoneNum())
            {
                popupShop.Open("", "家電石が足りません\n取引先へ移動します。");
                while (popupShop.IsOpen) yield return null;

                //移動
                //ショップオンリーのショップがあるのでそれは抜く
                List<ShopInfo> sl = GameDataCache.getShopByCategoryArray(1, false, true);
                // The shop scene opens only when getShopByCategoryArray returns at least one shop
                // for category 1; otherwise a notice is shown.
                if (sl.Count > 0)
                {
                    SceneManager.Instance.multiLoad(153ul, 0ul);
                    ShopScene.staticPhase = ShopScene.SHOP_PHASE.SHOP_SALE;
                    SceneManager.Instance.SetNextSceneAdditive("ShopParent",true);
                }
                else
                {
                    OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。");
                }
                yield break;
            }
        }
        else
        {
            yield break;
        }

        //店のIDあれば店を指定
        ConnectorManager.getInstance.createConnectInstance<buyItemResult>(
            23,
            "shop/buy",
            new List<P_GET>
            {
                new P_GET(0,"shop", shopInfo.shop_id.ToString()),
                new P_GET(0,"si", sale_item_info.itemId.ToString()),
            },
            true, string.Empty, false, true
        );

        // The purchase uses connection id 23, the same id it is awaited and collected by.
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(23));
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(23);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                buyItemResult res = c.c.getResult<buyItemResult>();
                // A purchase counts as done only if the reply reports at least one item. The
                // stones are then reduced by the price in the reply, and the stamina gauge is
                // filled only for a category 2 shop.
                if (res != null && res.count > 0)
                {
                    //フッター更新
                    HeaderAndFooterScene headerAndFooterScene = SceneManager.Instance.getHeaderFooterScene();
                    GameDataCache.subStoneNum(res.price);
                    headerAndFooterScene.setAccountingStoneNum(GameDataCache.getStoneNum());
                    if (shopInfo.category == 2)
                    {
                        headerAndFooterScene.staminaGaugeMax();
                    }
                    //出撃ボタン押せるように
                    VoltAPI.getInstance.ServerStatus = 128ul;
                }
                // Each finished purchase connection is deleted after it is handled, whether it
                // succeeded or not.
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

}
