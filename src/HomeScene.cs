/*
 * Runs the home screen's load cycle. Initialize maps GameDataCache.TutorialProgress to a tutorial
 * stage and queues the background and header/footer scenes. LoadCoroutine then requests home data
 * through SceneManager.multiLoad, waiting on API_HOME connectors between steps, and hands the
 * resulting HomeData to the banner list and footer icons. It finishes by either playing one
 * scripted tutorial stage or unlocking the footer and opening notices. Input is gated during this
 * sequence by Scene.fButtonEnable and by the static s_IsDontAction, which several icon tap
 * handlers check. EndCoroutine depends on what LoadCoroutine leaves behind: isFade picks the
 * fade-out mode and tutorialType decides whether the footer is unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 *  @file   HomeScene.cs
 *  @brief  ホーム画面シーン
 *  @attention このクラスが呼び出された際は必ずGameDataCacheからデータの取得を行うこと
 */
public class HomeScene : Scene {

    /// <summary>
    /// Signature that onHomeInformationCallBack matches; Initialize assigns that method to the
    /// banner list's homeinfocallback, so the banner list can pass an int and a URL back into this
    /// scene.
    /// </summary>
    public delegate void HomeInformationCallBackFunction(int type, string url);

    /// <summary>
    /// Dialog box driven by the tutorial branches: each line is written, then the coroutine spins
    /// every frame until IsNextPage turns true, which homeTutorial1 sets.
    /// </summary>
    public TutorialNavigation tnav;
    public GameObject TutorialObject;
    public GameObject ArrowObject;	//!< 矢印表示用オブジェクト
    /// <summary>
    /// Its local position is where the arrow is placed and bobbed during the SECOND_HOME stage.
    /// </summary>
    public GameObject tutorialGachaIconRoot;//!< ガチャ
    /// <summary>
    /// Its local position is where the arrow goes for the quest lines of the THIRD_HOME stage.
    /// </summary>
    public GameObject tutorialQuestIconRoot;//!< クエスト
    public HomeCharacter character;         //!< ホームのキャラクターオブジェクト情報

    /// <summary>
    /// Static, so it outlives each HomeScene instance; the non-tutorial branch of LoadCoroutine
    /// runs SupportCheck only while this is true and clears it right after, so the check happens on
    /// the first normal home visit.
    /// </summary>
    public static bool supportFlg = true;
    public SupportCheck supportCheck;
    public InfomationIcon infoIcon;
	public MailIcon mailIcon;
	public TutorialIcon tutoIcon;
    public GameObject voiceDownloadIconObject;
    public KitchenetteIcon kitchenetteIcon;
    public PointEventIcon peventIcon;
    public TutorialTapGuide tapGuide;
    
    /// <summary>
    /// Static one-shot guard for opening GameInformation automatically; it is cleared only when
    /// that scene is actually opened, so a visit blocked by exam mode or an open popup leaves it
    /// set for the next visit.
    /// </summary>
    public static bool isGameInfo = true;
    /// <summary>
    /// Static input guard read by the information, mail, kitchenette and event icons and by
    /// pushVoiceDownload. Initialize sets it, and LoadCoroutine clears it both at its start and at
    /// its end.
    /// </summary>
    public static bool s_IsDontAction = true;
    
    /// <summary>
    /// When true, EndCoroutine passes false as FadeOut's last argument; only the FIRST_HOME and
    /// THIRD_HOME branches set it.
    /// </summary>
    private bool isFade = false;

    [SerializeField]
    private HomeDeckList homeDeckList;
    [SerializeField]
    private HomeBannerList bannerList;
    [SerializeField]
    private TutorialDefine.TUTORIAL_TYPE tutorialType = TutorialDefine.TUTORIAL_TYPE.END;

    //====================================================
    // 公開関数
    //====================================================

    /*!
     *  @brief  初期化
     *  @param  none
     *  @return none
     */
    protected sealed override void Initialize() {
        // Routes the banner list's callback to onHomeInformationCallBack, which opens
        // GameInformation at the URL it is given.
        bannerList.homeinfocallback = onHomeInformationCallBack;
        // Hidden by default; LoadCoroutine shows it only when HomeData carries a non-empty
        // eventIconName.
        peventIcon.gameObject.SetActive(false);

        ArrowObject.SetActive(false);	//< 必ず消しておくこと。

        //< 審査状態の時はインフォメーションボタンを表示しない
        if ((null != GameDataCache.AppInfo) && GameDataCache.AppInfo.isExam) {
            infoIcon.gameObject.SetActive(false);
        }

        //先読みリストに登録
        SceneManager.Instance.SetBackGroundScene( "homeBG" );
        SceneManager.Instance.SetAdditiveScene( "headerandfooter" );

        // Progress 0 means no tutorial. Otherwise any nonzero value below 7, negatives included,
        // gives FIRST_HOME, 7 to 8 gives SECOND_HOME, 9 to 10 gives THIRD_HOME, and 11 and up
        // gives END. For example, progress 8 fails the first test, passes the second and gets
        // SECOND_HOME. The limits 7, 9 and 11 are the values each stage reports through
        // tutorialProgressReport when it finishes.
        if (GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 7) {
            tutorialType = TutorialDefine.TUTORIAL_TYPE.FIRST_HOME;
        }
        else if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 9){
			tutorialType = TutorialDefine.TUTORIAL_TYPE.SECOND_HOME;
        }
        else if( GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 11){
			tutorialType = TutorialDefine.TUTORIAL_TYPE.THIRD_HOME;
		}
		else{
			tutorialType = TutorialDefine.TUTORIAL_TYPE.END;
        }

        AssetBundleManager.Instance.IsLoadedLog = false;
       
        //強制終了後のボイス防止
        s_IsDontAction = true;
        
        
    }

    /*!
     *  @brief  ロード処理
     *  @note   ローディング開始時に実行される処理
     *  @param  none
     *  @return none
     */
    protected override IEnumerator LoadCoroutine() {
        
        // Clearing the guard here means the value set in Initialize only blocks taps until loading
        // begins.
        s_IsDontAction = false;
        
        SoundManager.Instance.PlayBGM("BGM_Common1");
        
        // Fetched only when not already cached, ahead of the isExam checks further down.
        if (GameDataCache.appInfo == null) {
            yield return StartCoroutine(GameDataCache.getCacheConnector.getApplicationInfo());
        }

        // Only the FIRST_HOME and THIRD_HOME branches set it back to true later in this coroutine.
        isFade = false; //< 開始時に初期化しておく

        //< チュートリアルのデータ取得APIはNGなのでリダイレクトする
		if( tutorialType == TutorialDefine.TUTORIAL_TYPE.THIRD_HOME ){
			SceneManager.Instance.LoadLogin();//日にち判定
		}
        
        // The download icon shows when the voice load list count is zero or less, and hides
        // otherwise.
        if (GameDataCache.getVoiceLoadListCount() <= 0) {
            voiceDownloadIconObject.SetActive(true);
        } else {
            voiceDownloadIconObject.SetActive(false);
        }

        //< 審査状態の時はインフォメーションボタンを表示しない
        if (GameDataCache.AppInfo.isExam) {
            infoIcon.gameObject.SetActive(false);
        }
        
        // Bit mask passed as multiLoad's second argument. After a battle one more flag is OR'd in,
        // and the same flag is tested later to decide whether to rebuild the header/footer UI.
        ulong resetCallApi = 2162688ul;
        if (QuestManager.Instance.MemQuestPhasse == QuestManager.QUEST_PHASE.BATTLE) {
            //< バトルから帰ってきた時に体力を取得しておく
            resetCallApi |= 131072ul;
        }
        
        // Each multiLoad call sits between waits on API_HOME connectors, so the next request and
        // the shortage check below run only after the previous wait coroutine has finished.
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)ConnectorDefine.CONNECTOR_TYPE.API_HOME));
        SceneManager.Instance.multiLoad(403114649ul, resetCallApi, null, false, true);
        
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)ConnectorDefine.CONNECTOR_TYPE.API_HOME));
        
        // Second, separate request with its own mask and a reset mask of 0.
        SceneManager.Instance.multiLoad(262144ul, 0);
        
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)ConnectorDefine.CONNECTOR_TYPE.API_HOME));

        // A nonzero shortage value ends loading here. The popup invokes onCashIsError by name,
        // which returns to the Start scene. Because of this early exit the icons get no data and
        // Scene.fButtonEnable is not set to true.
        if (GameDataCache.getShortageInfo() != 0ul) {
            //必要なデータの取得ができませんでした
            MBEDebug.LogError("GameDataCache is Shortage Info");
            string error_message = "\r\nデータ取得に失敗しました。\r\n回線の状況を確認してください。\r\n";
            OverlayUIController.OpenPopup("通信エラー", error_message, this.gameObject, "onCashIsError" );
			yield break;
        }

        //取得したデータをUIに反映させるのはここからです

        if( GameDataCache.GHomeData != null ){
            // The icon load is started without being awaited, so it runs alongside the rest of
            // this coroutine.
            if (GameDataCache.GHomeData.eventIconName != string.Empty) {
                peventIcon.gameObject.SetActive(true);
                
                //< ローディング画面終了前にローディングするようにしたい
                StartCoroutine(
                peventIcon.loadIcon("Home/Icon/" + GameDataCache.GHomeData.eventIconName));
            }
             

            // Each widget takes its counts from the same HomeData; the information icon is skipped
            // in exam mode, where it was already hidden.
            bannerList.OnFinishedDownload(GameDataCache.GHomeData);
            mailIcon.OnFinishedDownload(GameDataCache.GHomeData);
			// This scene's own handler forwards the "home" navigate texts to the footer.
			OnFinishedDownload(GameDataCache.GHomeData);
            if( GameDataCache.AppInfo.isExam == false ){
                infoIcon.OnFinishedDownload(GameDataCache.GHomeData);
            }
            kitchenetteIcon.OnFinishedDownload(GameDataCache.GHomeData);
            tutoIcon.OnFinishedDownload(GameDataCache.GHomeData);
		}

        //ユーザーのデッキデータを取得する
        //< 先に開くことで上書きさせない

        StartCoroutine(homeDeckList.Initialize());

        //バナーを表示する

        if (GameDataCache.GHomeData != null) {
            // The argument is true while any of the three tutorial stages is active.
            StartCoroutine(bannerList.Initialize(
                tutorialType == TutorialDefine.TUTORIAL_TYPE.FIRST_HOME ||
                tutorialType == TutorialDefine.TUTORIAL_TYPE.SECOND_HOME ||
                tutorialType == TutorialDefine.TUTORIAL_TYPE.THIRD_HOME)
            );
        }

		//footerIconを作成した後にせっと

        yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5.0f));
        // When no header/footer scene is returned, the money, stone count and footer lock updates
        // are all skipped.
        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();

        //ヘッダフッターをフェードで表示する
		if( hfScene != null )
		{
            hfScene.setMoney(GameDataCache.GUserStatus.gmoney);
            hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
            // True only when the battle-return flag was added above, so the header/footer is
            // rebuilt only after a battle.
            if ((resetCallApi & 131072ul) != 0ul) {
                //< ユーザーステータスをもう一度作成する
                hfScene.updateHeaderFooterUI();
            }
            // The footer stays locked through the tutorial branches. The normal branch unlocks it
            // below, and EndCoroutine unlocks it on exit unless the stage is SECOND_HOME.
            hfScene.setFooterButtonLockState(true);
        }
        
        // The loading overlay is finished and awaited before the screen fades in.
        if (OverlayUIController.IsLoadingView) {
            OverlayUIController.loadingEnd(true);
            yield return StartCoroutine(OverlayUIController.Instance.waitLoadingAction());
        }
        
        OverlayUIController.FadeIn(0.15f);

        // First stage: two dialog pages, then progress 7 is reported and the next scene becomes
        // the PRELOAD tutorial scene.
        if( tutorialType == TutorialDefine.TUTORIAL_TYPE.FIRST_HOME ){

            isFade = true;

            TutorialObject.SetActive(true);

            yield return StartCoroutine(tnav.open(true));
            yield return StartCoroutine(tnav.writer("おつかれさまです！ここが拠点となる工場画面のようですね。"));
            while(tnav.IsNextPage == false) yield return null;
            
            yield return StartCoroutine(tnav.writer("ええーと…確かここでデータを最新にしなければならないはずです…。ダウンロードしますね。"));
            while(tnav.IsNextPage == false) yield return null;
            yield return StartCoroutine(tnav.close(false,true));
			yield return StartCoroutine( VoltAPI.getInstance.tutorialProgressReport(7,1));
            SceneManager.Instance.SetNextScene( TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.PRELOAD));
            ArrowObject.SetActive(false);
        }
        else if( tutorialType == TutorialDefine.TUTORIAL_TYPE.SECOND_HOME ){

            //< チュート1
            hfScene.getTutorialObject().gameObject.SetActive(true);

            // Second stage: shows the footer's tutorial object, points the arrow at the gacha icon
            // and waits for the tap guide. It then switches the footer button to gacha, reports
            // progress 9 and moves to the GACHA tutorial scene. isFade stays false here.
            TutorialObject.SetActive(true);


            yield return StartCoroutine(tnav.open(true));
            yield return StartCoroutine(tnav.writer("工場長、今回の任務に向けて政府から『家電石』というものをいただきました。"));
            while(tnav.IsNextPage == false) yield return null;

            // The arrow is shown only if it has a TweenPosition. The tween runs from the target
            // position to 10 units lower, so a target at y 50 bobs between 50 and 40.
            TweenPosition tPosition = ArrowObject.GetComponent<TweenPosition>();

            if ( tPosition != null )
            {
                Vector3 tpos = tutorialGachaIconRoot.transform.localPosition;
                ArrowObject.SetActive(true);
                tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                tPosition.to = new Vector3(tpos.x, tpos.y - 10, tpos.z);
                ArrowObject.transform.localPosition = tpos;
            }

            yield return StartCoroutine(tnav.writer("『家電石』は家電少女さんを開発するために必要なものみたいです、\nさっそくやってみましょう！"));
            while(tnav.IsNextPage == false) yield return null;

            ArrowObject.SetActive(false);

            yield return StartCoroutine(tnav.close(false,true));
            
            // Blocks until the guide's touchGuide object becomes inactive.
            tapGuide.SetTarget( hfScene.getTutorialObject().gameObject );
            while( tapGuide.touchGuide.activeSelf ){ yield return null; }
            
            //< ガチャへの遷移ボタンに変更
            hfScene.setFooterButtonIcon("gacha");

            //< チュート2
			yield return StartCoroutine( VoltAPI.getInstance.tutorialProgressReport(9,1));
            
            //< ガチャへ遷移
            SceneManager.Instance.SetNextSceneAdditive(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.GACHA), true);
        }
        else if( tutorialType == TutorialDefine.TUTORIAL_TYPE.THIRD_HOME ){
            // Third stage: the arrow moves through fixed positions and then the quest icon while
            // the dialog runs. Afterwards progress 11 is reported and the END scene follows.
            isFade = true;
            
            TutorialObject.SetActive(true);

            //< チュート3
            yield return StartCoroutine(tnav.open(true));
            yield return StartCoroutine(tnav.writer("また、きつい任務を遂行していくために、１日１回政府からログインボーナスが届きます"));
            while(tnav.IsNextPage == false) yield return null;
            
            TweenPosition tPosition = ArrowObject.GetComponent<TweenPosition>();

            if ( tPosition != null )
            {
                // Fixed local coordinates; this one tweens from y 110 down to y 100.
                Vector3 tpos = new Vector3(-190.0f, 110.0f, 0.0f);
                ArrowObject.SetActive(true);
                tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                tPosition.to = new Vector3(tpos.x, tpos.y - 10, tpos.z);
                ArrowObject.transform.localPosition = tpos;
            }
            
            yield return StartCoroutine(tnav.writer("ログインボーナスは毎日４：００に届きます、届いたプレゼントはメールから受け取れます"));
            while(tnav.IsNextPage == false) yield return null;
            
            yield return StartCoroutine(tnav.writer("メールは最大１４日間までしか保存されないので、注意してくださいね！"));
            while(tnav.IsNextPage == false) yield return null;
            
            //< 審査状態の時はインフォメーションを表示しない
            if (GameDataCache.AppInfo.isExam == false) {
                // In exam mode both the arrow move and the notice line are skipped, so the arrow
                // stays at its previous spot.
                if ( tPosition != null )
                {
                    Vector3 tpos = new Vector3(-270.0f, 250.0f, 0.0f);
                    ArrowObject.SetActive(true);
                    tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                    tPosition.to = new Vector3(tpos.x, tpos.y - 10, tpos.z);
                    ArrowObject.transform.localPosition = tpos;
                }
                
                yield return StartCoroutine(tnav.writer("お知らせからは、イベントなど最新の情報を確認できるみたいです。"));
                
            }
            
            while(tnav.IsNextPage == false) yield return null;
            
            if ( tPosition != null )
            {
                Vector3 tpos = new Vector3(-190.0f, 210.0f, 0.0f);
                ArrowObject.SetActive(true);
                tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                tPosition.to = new Vector3(tpos.x, tpos.y - 10, tpos.z);
                ArrowObject.transform.localPosition = tpos;
            }
            
            yield return StartCoroutine(tnav.writer("任務を達成すると、色々な報酬をもらえるみたいです"));
            while(tnav.IsNextPage == false) yield return null;
            
            yield return StartCoroutine(tnav.writer("毎日更新される任務や、１週間に１回更新される任務もあるので、なるべくたくさん遂行したいですね！"));
            while(tnav.IsNextPage == false) yield return null;
            
            if ( tPosition != null )
            {
                Vector3 tpos = tutorialQuestIconRoot.transform.localPosition;
                ArrowObject.SetActive(true);
                tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                tPosition.to = new Vector3(tpos.x, tpos.y - 10, tpos.z);
                ArrowObject.transform.localPosition = tpos;
            }
            yield return StartCoroutine(tnav.writer("クエストを選択すると、各種クエストに出動することができます。"));
            while(tnav.IsNextPage == false) yield return null;
            
            yield return StartCoroutine(tnav.writer("クエストに出動するには体力を消費します。体力は５分ごとに１ずつ回復します。"));
            while(tnav.IsNextPage == false) yield return null;
            
            yield return StartCoroutine(tnav.writer("これでチュートリアルは終わりです！最後まで聞いてくれて、ありがとうございました！これからもお互いがんばりましょう！"));
            while(tnav.IsNextPage == false) yield return null;
            
            ArrowObject.SetActive(false);
            yield return StartCoroutine(tnav.close(false,true));
			yield return StartCoroutine( VoltAPI.getInstance.tutorialProgressReport(11,1));
            
            Partytrack.sendEvent(32618);
            
            SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.END));
            ArrowObject.SetActive(false);
			
		}else{

            // Normal visit: unlock the footer, play the comeback animation if one is pending, then
            // run the one-shot support check and notice screen.
            TutorialObject.SetActive(false);

            //< フッターをロック解除する
            if (hfScene != null) {
                hfScene.setFooterButtonLockState(false);
            }
            
            if(GameDataCache.g_comebackInfo != null) {
                // Awaited, so the support check and notices start only after the comeback
                // animation has ended.
                yield return StartCoroutine(comebackanimation());
            }
            
            if( supportFlg ){
                supportCheck.gameObject.SetActive(true);
                supportCheck.CheckSupportData();
                supportFlg = false;
            }
            
            //お知らせ画面を呼び出す
            if (GameDataCache.AppInfo.isExam == false) {
                // Opened only when no popup is up. A GameInformation scene that is already loaded
                // is reactivated instead of loaded again, and isGameInfo is cleared so later
                // visits skip it.
                if( isGameInfo && OverlayUIController.checkPopupOpen() == false ){
                    if( SceneManager.Instance.getScene("GameInformation") == null ){
                        SceneManager.Instance.SetAdditiveScene("GameInformation");
                    }else{
                        StartCoroutine( SceneManager.Instance.activeScene("GameInformation") );
                    }
                    isGameInfo = false;
                }
            }
            
            StartCoroutine( SceneManager.Instance.changeFooterIcon(true) );
        }

        // Reached on every path except the data-shortage exit above.
        Scene.fButtonEnable = true;
        
        // Each product in the shops returned for category 1 is passed to PaymentPlugin.retry_buy;
        // shops with a null saleItemList are skipped.
        List<ShopInfo> infolist =  GameDataCache.getShopByCategoryArray(1);
        
        foreach(ShopInfo info in infolist){
            if (info.saleItemList == null) {
                continue;
            }
            foreach (SaleItemInfo saleitem in info.saleItemList ) {
                PaymentPlugin.retry_buy(saleitem.product);
            }
        }
        
        
        // Cleared again at the very end, after whichever branch ran has finished.
        s_IsDontAction = false;
    }

    /// <summary>
    /// Loads the Comeback scene, or reactivates it if present, waits 0.5 seconds, then polls its
    /// IsEndAnim flag every frame. Afterwards the scene is removed and g_comebackInfo is cleared,
    /// so LoadCoroutine does not play it again.
    /// </summary>
    public IEnumerator comebackanimation() {
        Scene scene = SceneManager.Instance.getScene("Comeback");
        if (scene == null) {
            SceneManager.Instance.SetAdditiveScene("Comeback");
        } else {
            StartCoroutine( SceneManager.Instance.activeScene("Comeback") );
        }
        yield return new WaitForSeconds(0.5f);
        // Looked up again after the delay because the first lookup returned null whenever the
        // scene had to be loaded.
        scene = SceneManager.Instance.getScene("Comeback");
        ComebackScene cbScene = scene.GetComponent<ComebackScene>();
        while(cbScene.IsEndAnim == false) {
            yield return null;
        }
        SceneManager.Instance.removeScene("Comeback");
        GameDataCache.g_comebackInfo = null;
    }
    
    /// <summary>
    /// Sets GameInformationScene's static initURL and hiddenQuest before loading or reactivating
    /// that scene, so it sees the URL passed in. Does nothing in exam mode or while a popup is
    /// open.
    /// </summary>
    public void onHomeInformationCallBack(int type,string url){

        //< お知らせ画面を呼び出す
        if( GameDataCache.AppInfo.isExam == false
            && OverlayUIController.checkPopupOpen() == false ){

            //< スクリプトパスのセット
            GameInformationScene.initURL = url;
            GameInformationScene.hiddenQuest = true;
        
            if( SceneManager.Instance.getScene("GameInformation") == null ){
              SceneManager.Instance.SetAdditiveScene("GameInformation");
            }else{
              StartCoroutine( SceneManager.Instance.activeScene("GameInformation") );
            }
        }
    }
    
    /// <summary>
    /// Ends the current IsNextPage wait in whichever tutorial branch is running.
    /// </summary>
    public void homeTutorial1(){
        tnav.IsNextPage = true;
    }
     
    /*!
     *  @brief  通信開始確認をする時の処理
     *  @param  none
     *  @return none
     */
    public override IEnumerator NotifyCheckServerStatus() {
        // Server status is checked only outside the tutorial.
        if (tutorialType == TutorialDefine.TUTORIAL_TYPE.END) {
            yield return StartCoroutine(checkServerStatus( (int)ConnectorDefine.CONNECTOR_TYPE.API_HOME ) );
        }
    }
    
    /*!
     *  @brief  終了処理
     *  @note   ローディング終了時に実行される処理
     *  @param  none
     *  @return none
     */
    protected sealed override IEnumerator EndCoroutine() {
        //< ホームのサウンドを鳴らさないようにタイミングをずらす
        SoundManager.Instance.StopAllVoice(0.0f);

		//< フェードアウトする
		if( isFade ){
			// With isFade true the last FadeOut argument is false, otherwise it is true; the other
			// arguments are the same in both calls.
			OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1.0f,false);
		}else{
			OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1.0f, true);
		}
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());

        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        // SECOND_HOME leaves the footer locked on exit; every other stage unlocks it here.
        if( hfScene != null && tutorialType != TutorialDefine.TUTORIAL_TYPE.SECOND_HOME ){
            hfScene.setFooterButtonLockState(false);
        }
    }
    /// <summary>
    /// Copies the "home" entries from navigateTextList into a new array and hands it to
    /// createNavigateMessage; nothing happens when the key is missing or the list is empty.
    /// </summary>
    public void OnFinishedDownload(HomeData DLdata)
    {
        //< フッターアイコンにメッセージをセットさせたい
        if (GameDataCache.navigateTextList.ContainsKey("home")
            && GameDataCache.navigateTextList["home"].Length > 0) {

            string[] messages =
            new string[ GameDataCache.navigateTextList["home"].Length ];

            for (int i = 0; i < messages.Length; ++i) {
                messages[i] = GameDataCache.navigateTextList["home"][i];
            }

            StartCoroutine(createNavigateMessage(messages));
        }
	}


    private IEnumerator createNavigateMessage(string[] tmpMessages) {

        // Waits for the header/footer scene, passing 5.0f, and quits silently if it is still
        // absent; otherwise it sets the messages and switches the footer button icon to "home".
        yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5.0f));
        
        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        if (hfScene == null) {
            yield break;
        }
        hfScene.setNavigateMessage(tmpMessages);
        hfScene.setFooterButtonIcon("home");

    }

    //< ボイスダウンロード移動
    public void pushVoiceDownload()
    {
        // Same input guard as the footer icons. Buttons are disabled and PreLoadScene's
        // isVoiceOnry and nextSceneName are set before switching to PreLoad.
        if (Scene.fButtonEnable == false || HomeScene.s_IsDontAction) {
            return;
        }
        Scene.fButtonEnable = false;
        PreLoadScene.isVoiceOnry = true;
        PreLoadScene.nextSceneName = "LoginBonus";
        SceneManager.Instance.SetNextScene("PreLoad");
    }
    
    /// <summary>
    /// Invoked by name from the shortage popup opened in LoadCoroutine, so its name must match that
    /// string.
    /// </summary>
    public void onCashIsError() {
        SceneManager.Instance.SetNextScene("Start");
    }
    
    //ロビィコミュへの遷移
    public void pushLobiCommunity()
    {
        SceneManager.Instance.SetNextSceneAdditive("Community", true);
    }
    
    public void pushOtherMenu() {
        SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
    }

}
