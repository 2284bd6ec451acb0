/*
 * Runs one battle, either a tutorial battle or a normal one, chosen in Initialize when
 * TutorialProgress is between 1 and 4. Initialize also registers onChangeQuestPhase with
 * QuestManager, and it sets isTutorial, which the later coroutines read, so it must run before
 * them. LoadCoroutine shows the loading view, requests the multi-load and waits for CONNECT_MULTI
 * connections to be destroyed, then runs the tutorial or BattleManager loading. MovePlay checks
 * the BattleManager each frame and branches to the win path (additive "win" scene, then the next
 * scene), the lose path (reusable "lose" scene, retry popup, shop), or the escape path (back to
 * "home"). EndCoroutine finalizes the battle, fades to black, ends the tutorial if active and
 * waits for the quest-end connection to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトルシーン
/// </summary>
[AddComponentMenu("Volt/Scene/BattleScene")]
[System.Serializable]
public class BattleScene : Scene
{
    // 通常戦闘 ------------------------------------------------------------

    [SerializeField]
    BattleManager battleManager;

    /// <summary>
    /// World position used by LoadCoroutine to move the recording indicator, but only when a
    /// capture is running at the end of loading.
    /// </summary>
    [SerializeField]
    Transform recPosition;

    /// <summary>
    /// 撮影シェア選択ポップ通過フラグ
    /// </summary>
    [SerializeField]
    private bool isSharePopup = false;
    
    // チュートリアル戦闘 ------------------------------------------------------------
    

    // Tutorial戦闘
    // チュートリアル戦闘参加フラグ
    bool isTutorial;

    // ランナブル保持配列
    TutorialBattleRunnable tutorialRunnable;

    // ベースオブジェクト
    TutorialBattleBase battleBase;


    // --------------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        // チュートリアル有無フラグ ( + カード追加までは参加させる = 0 < tp < 5 )
        isTutorial = ( GameDataCache.TutorialProgress != 0 ) && ( GameDataCache.TutorialProgress < 5 );

        // OnChangeQuestPhaseFuncの登録
        QuestManager.Instance.OnChangeQuestPhaseFunc = onChangeQuestPhase;

        // クエストシーンフェーズ
        QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.BATTLE );

        // 戦闘終了時に撮影シェアを起動させたか判定
        isSharePopup = false;
        
        // チュートリアル戦闘へスイッチ
        if ( isTutorial ) {

            // チュートリアル利用フラグ
            isTutorial = true;
            
            // チュートリアル追加処理
            // チュートリアル戦闘用ランナブル追加
            tutorialRunnable = gameObject.AddComponent( TutorialDefine.getBattleRunnableName( TutorialDefine.RUNNABLE_TYPE.FIRST_BATTLE ) ) as TutorialBattleRunnable;

            // ベース追加
            battleBase = ( battleBase != null ) ? battleBase : GetComponent<TutorialBattleBase>();
            // The base is taken from this GameObject unless the field is already assigned, and it
            // is initialized here, before it is handed to the runnable below.
            battleBase.initialize();

            // ベース設定
            tutorialRunnable.initialize( battleBase );

        } else {

            // 通常戦闘
            if ( battleManager != null ) {
                // LoadCoroutine and MovePlay use battleManager without a null check, so in a
                // normal battle this field must be assigned.
                battleManager.Initialize();
            }
            // Set only on the normal-battle path, never for the tutorial.
            AssetBundleManager.Instance.IsLoadedLog = true;
        }
    }
    
    /// <summary>
    /// 終了コルーチン
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator EndCoroutine()
    {
        MBEDebug.Log("EndCoroutine");
        
        if ( battleManager != null ) {
            // Runs for tutorial and normal battles alike whenever the manager is assigned, and
            // runs before the fade starts.
            battleManager.Finalize();
        }

        // クリアフラグを落としておく
        QuestManager.Instance.NewGetFlagClearFlag = false;
        
        // OverlayUIで画面を暗転する
        OverlayUIController.FadeOut(
            0.15f, // 暗転フェード速度
            0.0f, // 透明度開始値
            0, 0, 1, // 画面の色設定(黒にしています)
            false // 小画面フラグ
            );

        // OverlayUIからの暗転演出終了通知待ち
        yield return StartCoroutine( OverlayUIController.Instance.waitFade() );

        // チュートリアルならその後処理
        if ( isTutorial ) {
            // Runs only after the fade has finished, and before the wait for the quest-end
            // connection.
            yield return StartCoroutine( tutorialRunnable.tutorialEnd() );
        }

        // コネクション破棄待ち
        yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_QUEST_END ) );
    }

    /// <summary>
    /// ロードコルーチン
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator LoadCoroutine()
    {
        MBEDebug.Log("LoadCoroutine");
        // 固有のローディングビュー
        if (!OverlayUIController.IsLoadingView)
        {
            // Started only if no loading view is already showing, and the wait below lets its
            // opening animation finish before any loading begins.
            OverlayUIController.loadingBegin(true);
            // ローディング演出開始待ち
            yield return StartCoroutine(OverlayUIController.Instance.waitLoadingAction());
        }

        // チュートリアル戦闘
        if ( isTutorial ) {

            // いちどコネクション開放
            yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ) );

            // コルーチンの次の処理でコネクション使うかもしれないので、新規コネクションを立てておく
            // チュートリアル用
            SceneManager.Instance.multiLoad( 1ul, // 指定しない項目はダミーコード
                0ul,
                null,
                false,
                true,
                string.Empty,
                true );

            // コネクション開放
            yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ) );

            // チュートリアルロード追加
            yield return StartCoroutine( tutorialRunnable.loadCoroutine() );
            // Not yielded, so LoadCoroutine goes on to the recording check and finishes while the
            // tutorial sequence keeps running.
            StartCoroutine( tutorialRunnable.tutorialStart() );

        }
        else {

            // 通常戦闘用リソースのロード
            SceneManager.Instance.multiLoad( 1ul,
                16ul,
                null,
                false,
                true,
                string.Empty,
                true );

            // コネクション破棄待ち
            yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ) );

            // クリアフラグが立っていたら全て落とす
            if ( QuestManager.Instance.NewGetFlagClearFlag ) {
                // The flag is cleared only after the server call completes, so it is never left
                // down while the inventory update is still running.
                yield return StartCoroutine( GameDataCache.getCacheConnector.inventoryNewGetFlagAllDown() );
                QuestManager.Instance.NewGetFlagClearFlag = false;
            }
            // 通常戦闘
            yield return StartCoroutine(battleManager.LoadCoroutine());

        }
        
        // 撮影中のRECの描画位置の修正
        if ( LobiRecManager.Instance.IsCapturing )
            LobiRecManager.Instance.setRecSpritePosition( this.recPosition.position, true );
    }
    
    /// <summary>
    /// シーンフェーズが更新された場合にコールされます
    /// </summary>
    protected override void OnChangeScenePhase()
    {
    }
    
    /// <summary>
    /// シーン文頭からの毎フレーム処理（load時）
    /// </summary>
    protected override void MoveLoad()
    {
    }

    /// <summary>
    /// シーン文頭からの毎フレーム処理（play時）
    /// </summary>
    protected override void MovePlay()
    {

        // Nothing happens on frames without a phase change, and phases other than win, lose and
        // escape are ignored.
        if ( battleManager.IsChangePhase == true )
        {

            // 勝利フェイズ状態への遷移
            if ( battleManager.GamePhase == BattleManager.GAME_PHASE.PHASE_WIN )
            {
                // Win sends result code 1, and escape sends 2 in giveUpSetting.
                addWinScene();
            }

            // 敗北フェイズ状態への遷移
            else if ( battleManager.GamePhase == BattleManager.GAME_PHASE.PHASE_LOSE )
            {
                addLoseScene();
            }

            // 逃走フェイズ状態への遷移
            else if ( battleManager.GamePhase == BattleManager.GAME_PHASE.PHASE_ESCAPE )
            {
                // Run as a coroutine because giveUpSetting may wait across frames for the share
                // popup to close.
                StartCoroutine( giveUpSetting() );
            }
        }
    }

    /// <summary>
    /// WINシーン追加
    /// </summary>
    public void addWinScene()
    {
        // クエストリザルト送信
        battleManager.sendQuestResult( 1 );

        // The callback is set before the win scene is added, so the scene can call endWinScene,
        // which leads through resultSetting to pushWinNext.
        WinScene.s_EndCallBack = endWinScene;
        SceneManager.Instance.SetAdditiveScene( "win" );
    }

    /// <summary>
    /// WINシーンからのコール
    /// 配下とは別に動く。
    /// 順序を固定っぽくして、対応しておく
    /// </summary>
    public void endWinScene()
    {
        StartCoroutine( resultSetting() );
    }

    /// <summary>
    /// LOSEシーン追加
    /// </summary>
    public void addLoseScene()
    {
        Scene scene = SceneManager.Instance.getScene( "lose" );

        // Set on both branches so that both a new and a reused lose scene can call back into this
        // battle.
        LoseScene.s_battleScene = this;

        // リトライシーンの生成（すでに生成されていたら再生成しない）
        if ( scene == null ) {
            SceneManager.Instance.SetAdditiveScene( "lose" );
        } else {
            // A lose scene already present from an earlier defeat is reactivated, not loaded a
            // second time.
            scene.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// LOSEシーンからのコール
    /// 配下とは別に動く。
    /// 順序を固定っぽくして、対応しておく
    /// </summary>
    public void endLoseScene()
    {
        // Reached through onChangeQuestPhase when the shop phase ends, whether the shop closed
        // normally or had nothing for sale.
        battleManager.openRetryPopWindow();
    }

    /// <summary>
    /// 勝利後の挙動整備
    /// </summary>
    /// <returns></returns>
    public IEnumerator resultSetting()
    {
        // ここでシーケンス指定
        pushWinNext();
        // pushWinNext has already chosen the next scene on the first step, and this yield only
        // ends the coroutine one frame later.
        yield return null;
    }

    /// <summary>
    /// 逃走とかやめるとか
    /// </summary>
    /// <returns></returns>
    public IEnumerator giveUpSetting() {

        // クエストリザルト送信
        battleManager.sendQuestResult( 2 );

        // むり用レジューム用のセーブを消す
        SerializeSaveData.Delete( "bas" );

        // カグヤ用ゲームスタート情報を消す
        if( GameDataCache.GameStartData != null ) {
            // Only the battle code is cleared, and only when start data exists.
            GameDataCache.GameStartData.battleCode = string.Empty;
        }

        // シェア用撮影データがあればポップを開く
        if( LobiRecManager.Instance.IsCaptured ) {
            LobiRecManager.Instance.stopRecoding();
            LobiRecManager.Instance.IsCaptured = false;
            // The popup calls back pushShareYes or pushShareNo on this GameObject by method name.
            LobiRecManager.Instance.shareReadyPopupOpen( this.gameObject, "pushShareYes", "pushShareNo" );

            // Polled once per frame, so the move to "home" waits until every popup has closed.
            while( OverlayUIController.checkPopupOpen() ) {
                yield return null;
            }
        }

        // Reached whether or not a recording was shared.
        SceneManager.Instance.SetNextScene("home");
    }

    /// <summary>
    /// QuestManagerから各シーンフェーズ時のコールバック（シーンAdd時にコール）
    /// </summary>
    /// <param name="phase"></param>
    /// <param name="lastPhase"></param>
    public void onChangeQuestPhase( QuestManager.QUEST_PHASE phase, QuestManager.QUEST_PHASE lastPhase )
    {
        switch (phase)
        {
        // ショップ待機
        case QuestManager.QUEST_PHASE.SHOP_END:
            // Handles only SHOP_END: it returns the quest to the BATTLE phase and then offers the
            // retry popup; every other phase change is ignored.
            QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.BATTLE );
            endLoseScene();
            break;
        }
    }
    
    // ------------------------------------------------------------
    // 設定用

    /// <summary>
    /// 勝利時の次行動設定
    /// </summary>
    public void pushWinNext()
    {
        // SE・ボイス破棄
        if ( SoundManager.Instance != null ) {
            // Sounds stop immediately, with a zero fade, before the next scene is set.
            SoundManager.Instance.StopAllSE( 0.0f );
            SoundManager.Instance.StopAllVoice( 0.0f );
        }

        // チュートリアルならば
        if ( isTutorial ) {
            SceneManager.Instance.SetNextScene("Result");
        } else {

            string endStory = null;
            // If no stage parameters are found, endStory stays null and the battle goes straight
            // to "Result".
            QuestStageParams stageParam = GameDataCache.getQuestStageParams( battleManager.QuestId, battleManager.StageId );

            if( stageParam != null ) {
                endStory = stageParam.endStory; 
            }

            // この後に見るべきストーリーの設定
            if( endStory != null ) {
                // Any non-null endStory moves the quest to RESULT_STORY before the story scene is
                // set.
                QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.RESULT_STORY );
                SceneManager.Instance.SetNextScene("ADVStory");
            } else {
                SceneManager.Instance.SetNextScene("Result");
            }
        }
    }

    /// <summary>
    /// ショップボタンが押された時
    /// </summary>
    public void pushShopButton()
    {
        SoundManager.Instance.PlaySE("SE_Common2");

        // 不足ウィンドウを開いて即刻押してくる人がいるのでおろしておく
        battleManager.closeItemShortageWindow();

        // 販売項目無し
        List<ShopInfo> shopInfoList = GameDataCache.getShopByCategoryArray( 1, false, true );

        // With nothing for sale the shop is never opened, and closing the popup calls pushShopEnd,
        // which goes SHOP_END → BATTLE → retry popup.
        if ( shopInfoList.Count <= 0 ) {
            // ポップアップを出す <- pushShopEnd()
            OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。", gameObject, "pushShopEnd");
            return;
        }

        // ショップシーン
        Scene scene = SceneManager.Instance.getScene("Shop");

        // These statics are set before the shop scene is created or reactivated, so the values are
        // in place when that scene starts.
        ShopScene.isBattle = true;
        ShopScene.staticPhase = ShopScene.SHOP_PHASE.SHOP_SALE;

        // ショップシーンの生成（すでに生成されていたら再生成しない）
        if ( scene == null )
        {
            SceneManager.Instance.SetAdditiveScene( "Shop" );
        }
        else
        {
            // An existing shop scene is reactivated through a coroutine, not loaded again.
            StartCoroutine( SceneManager.Instance.activeScene( "Shop" ) );
        }

        QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.SHOP );
    }
   
    /// <summary>
    /// ショップ終了時
    /// </summary>
    public void pushShopEnd()
    {
        // ショッピングシーンを終了直前処理へ
        QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.SHOP_END );
    }

    /// <summary>
    /// シェアするボタンが押された時
    /// </summary>
    public void pushShareYes() {
	
		// タイトルの作製
		string title = "家電少女_パズルプレイ動画";
		if (QuestManager.Instance.stageRes != null) {
			// The stage name is appended in brackets only when stage data exists, and otherwise
			// the base title is used.
			title = title + "「" + QuestManager.Instance.stageRes.stageName + "」";
		}

		// 投稿する
		LobiRecManager.Instance.share(title, string.Empty, string.Empty, string.Empty, 0);
    }
    
    /// <summary>
    /// シェアしないボタンが押された時
    /// </summary>
    public void pushShareNo()
    {
    }
    
    /// <summary>
    /// デバッグ用表示
    /// </summary>
    [ContextMenu("Debug Message")]
    protected override void DebugMessage()
    {
    }
}
