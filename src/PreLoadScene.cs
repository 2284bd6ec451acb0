/*
 * Runs the asset download screen. LoadCoroutine fetches the asset version and start data. It then
 * either leaves for a tutorial scene, which OnChangeScenePhase requests at PHASE_PLAY, or starts
 * the asset bundle download, on the tutorial path after a voice download popup. MovePlay then
 * polls the download every frame and updates the bar, label and guide arrows; on failure it goes
 * through retryDownload and reloade, and on success through nextScene. isNextScene pauses polling
 * while either path runs, and static fields carry the voice-only choice and the next scene name
 * between loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PreLoadScene : Scene {

	//================================================================================
	// 定数  
    //================================================================================
	private const int		SCROLL_OBJ_WIDTH			= 800;
	/// <summary>
	/// Number of guide pages; MovePlay hides the right arrow at index 8, the last of indexes 0 to
	/// 8.
	/// </summary>
	private const int		GUID_NUM					= 9;
	//================================================================================
	// 定数(Import) 
    //================================================================================
	private const int		VOICE_DOWNLOAD_ENABLE		= 1;
	/// <summary>
	/// Sent as the voice choice in the progress report from nextScene: 1 when voice download is on,
	/// 2 when it is off.
	/// </summary>
	private const int		VOICE_DOWNLOAD_DISABLED		= 2;

	//================================================================================
	//  静的変数
	//================================================================================
	//--------------------------------------------------------------------------------
	// ボイスのみのダウンロード.
	//--------------------------------------------------------------------------------
	public static bool				isVoiceOnry;

	//================================================================================
    // 変数(SerializeField) 
    //================================================================================
	// 現在の進捗率
	[SerializeField]
	private UILabel					perText;
	// Progressbar
	[SerializeField]
	private UISlider				progressbar;

	[SerializeField]
	private DeckEdit_ScrollGuide	guide;

	[SerializeField]
	private GameObject				leftarrow;

	[SerializeField]
	private GameObject				rightarrow;

	[SerializeField]
	private GameObject				downloadUI;

	[SerializeField]
	PreLoadProfile[] profiles;
	//================================================================================
    // 変数 
    //================================================================================
	private float					currentProgress;
	/// <summary>
	/// Set while a retry or scene change is under way, so MovePlay stops polling and does not start
	/// the same coroutine every frame.
	/// </summary>
	private bool					isNextScene					= false;
	/// <summary>
	/// Held true while the voice popup is open; the Yes and No buttons clear it.
	/// </summary>
	private bool					isVoicePopup;
	/// <summary>
	/// Tutorial progress that marks this preload step; at this value LoadCoroutine stays here and
	/// nextScene reports step 8.
	/// </summary>
	private int						checkTutorialProgressId		= 7;
	private bool					isVoiceDownloadEnable		= true;
	/// <summary>
	/// Scene name taken from the tutorial progress; an empty name or "PreLoad" means this scene
	/// runs the download.
	/// </summary>
	private string					tutorialSceneName			= string.Empty;
	/// <summary>
	/// Set while the error popup is open and cleared by OnCloseError.
	/// </summary>
	private bool					isPopDisp;
	public List<VoiceIcon>			voiceIconList;

    //================================================================================
    // 静的変数 
    //================================================================================
	public static string			nextSceneName				= string.Empty;
	/// <summary>
	/// Static, so it lasts across loads of this scene; only the first load may skip fetching the
	/// asset version.
	/// </summary>
	public static bool				isFirstLoad					= true;

    //================================================================================
    // カスタム関数(オーバーライド) 
    //================================================================================

    //--------------------------------------------------------------------------------
    // 初期化(継承)
    //--------------------------------------------------------------------------------
    protected override void Initialize ()
	{
		MBEDebug.Log ("Initialize . . . .");
		leftarrow.SetActive(false);
		rightarrow.SetActive(false);
		
		downloadUI.SetActive (false);
		isNextScene = false;
		
		SceneManager sceneMng = SceneManager.Instance;
		
		SoundManager.Instance.cleanBGM("BGM_Start1");
		// Shows the starting progress with digits past two decimals cut off rather than rounded.
		double temp = ToRoundDown(currentProgress, 2);
		perText.text =temp.ToString();

        guide.Initialize(0, GUID_NUM);
        guide.SampleCell = SCROLL_OBJ_WIDTH;
		foreach(VoiceIcon icon in voiceIconList){
			icon.preLoadScene = this;
		}

		if (this.profiles != null) {
			// Profiles are filled only up to the shorter of the two arrays.
			for (int i = 0; i < this.profiles.Length; i++) {
				if (WordDefine.PRELOAD_PROFILES.Length > i) {
					this.profiles[i].setProfile(WordDefine.PRELOAD_PROFILES[i]);
				}
			}
		}
	}
	
    //--------------------------------------------------------------------------------
    // ロード画面生成コルーチン(継承)
    //--------------------------------------------------------------------------------
    protected override IEnumerator LoadCoroutine ()
	{
		MBEDebug.Log ("LoadCoroutine . . . .");
		//資料情報リセット
		AssetBundleManager.Instance.resetDownloadStatus();
		
		// Boot起動時だけ表示する
		if( (!isFirstLoad || !AssetBundleManager.Instance.isVersionLoaded()) ) 
		{
			// 資料バージョン取得
			yield return StartCoroutine( AssetBundleManager.Instance.LoadAssetVersion( false ) );
		}
		// The version is fetched unless this is the first load and the version is already loaded;
		// every later load fetches it again.
		isFirstLoad = false;

		//チュートリアル進捗取得
		if(GameDataCache.GameStartData == null){
			yield return StartCoroutine(VoltAPI.getInstance.getStartData());
		}

		if(GameDataCache.GameStartData != null){
			// A stored progress of zero or less is replaced by the server's value; if it is still
			// 0 (a new game), the story BGM bundle is preloaded.
			if(GameDataCache.TutorialProgress <= 0){
				GameDataCache.TutorialProgress = GameDataCache.GameStartData.tutorialProgress.progressId;
			}
			//プログレスなし(NewGame)の場合はストーリーBGMを先読みする.
			if( GameDataCache.TutorialProgress == 0 )
			{
			    string[]	loadList;
			    //BGM
                loadList = new string[]
                {
                    "BGM/BGM_Story1.ast",
                };
    			//ロード開始
    			yield return StartCoroutine( AssetBundleManager.Instance.PreLoadAssetBundle( true , loadList , false , false ) );
			}

			// At any progress other than the preload step, the tutorial decides the next scene. If
			// it names another scene, the method stops here, leaving the download UI hidden, and
			// OnChangeScenePhase switches scenes at PHASE_PLAY.
			if(GameDataCache.TutorialProgress != checkTutorialProgressId){
				MBEDebug.Log ("GameStartData check . . . .");
				//次のシーンを設定.
				tutorialSceneName = getNextSceneName( GameDataCache.GameStartData.tutorialProgress);
				
				MBEDebug.Log ("tutorialSceneName : " + tutorialSceneName);
				//チュートリアルが終了してない真は次のシーンへ
				if(tutorialSceneName != string.Empty && tutorialSceneName != "PreLoad" )yield break;
			}
		}
		
		//Header、Footerを非表示
		HeaderAndFooterScene sceneScript = null;
		// Reached when no other tutorial scene is due: hide the header and footer and build the
		// voice and asset load lists before downloading.
		if(tutorialSceneName == string.Empty || tutorialSceneName == "PreLoad"){
			//Header、Footerを非表示
			sceneScript = SceneManager.Instance.getHeaderFooterScene ();
			if (sceneScript != null) {
				sceneScript.gameObject.SetActive (false);
			}

			GameDataCache.loadVoiceLoadList ();
			GameDataCache.loadAssetLoadList ();
		
			MBEDebug.Log ("getVoiceLoadListCount : " + GameDataCache.getVoiceLoadListCount ());
			MBEDebug.Log ("getAssetLoadListCount : " + GameDataCache.getAssetLoadListCount ());
		
			// Below progress 12, the tutorial path fades in first and asks about voice download;
			// otherwise the download starts before the fade.
			if (GameDataCache.TutorialProgress < 12) {
		//チュートリアルはこちら
			
				//フェードイン
				OverlayUIController.FadeIn (0.1f);
				yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());
				
				sceneScript = SceneManager.Instance.getHeaderFooterScene ();
				if (sceneScript != null) {
					sceneScript.gameObject.SetActive (false);
				}
		
				//ボイスダウンロードを確認
				yield return StartCoroutine (viewVoicePopup ());
				//ダウンロード開始
				if (!isVoiceOnry) {
				// Started without waiting; MovePlay follows its progress.
				base.StartCoroutine (AssetBundleManager.Instance.PreLoadAssetBundle (isVoiceDownloadEnable, null, false, true));
			} else {
					base.StartCoroutine(AssetBundleManager.Instance.LoadVoiceAssetBundle());
				}
			} else {
				//ロードメッセージを表示
				downloadUI.SetActive (true);

                // An inherited account always gets voice download, and its flag is cleared so this
                // applies once; otherwise voice is on only when the voice load list is not empty.
                if (!isVoiceOnry || InheritAccountScene.s_IsInheritAccount)
				{
    			    if (GameDataCache.getVoiceLoadListCount() == 0)
                    {
                        isVoiceDownloadEnable = false;
                    }
                    else
                    {
                        isVoiceDownloadEnable = true;
                    }
    
                    //データ引き継ぎの場合はボイスDLを有効化する.
                    if (InheritAccountScene.s_IsInheritAccount)
                    {
                        isVoiceDownloadEnable = true;
                        InheritAccountScene.s_IsInheritAccount = false;
                    }
					
					base.StartCoroutine(AssetBundleManager.Instance.PreLoadAssetBundle(isVoiceDownloadEnable, null, false, true));
				}
                else
				{
					base.StartCoroutine(AssetBundleManager.Instance.LoadVoiceAssetBundle());
				}
				//フェードイン
				OverlayUIController.FadeIn (0.1f);
				yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());
			
				sceneScript = SceneManager.Instance.getHeaderFooterScene ();
				if (sceneScript != null) {
					sceneScript.gameObject.SetActive (false);
				}
			}
		}
		Scene.fButtonEnable = true;
		downloadUI.SetActive(true);
        // Clears the same server status value that EndCoroutine clears.
        GameDataCache.unsetServerStatus(2147483648ul);
	}


	/// <summary>
	/// Only PHASE_PLAY acts: when LoadCoroutine left early for a tutorial scene, that scene is
	/// requested here.
	/// </summary>
	protected override void OnChangeScenePhase(){
		switch (scenePhase)
		{
		// ************************************************************
		// 開始中.
		// ************************************************************
		case SCENE_PHASE.PHASE_START:
		{
			break;
		}
		// --------------------------------------
		// リセット.
		// --------------------------------------
		case SCENE_PHASE.PHASE_RESET:
		{

			break;
		}
		// ************************************************************
		// ロード.
		// ************************************************************
		case SCENE_PHASE.PHASE_LOAD:
		{

			break;
		}
			// ************************************************************
			// 通常.
			// ************************************************************
		case SCENE_PHASE.PHASE_PLAY:
		{
			if(tutorialSceneName != string.Empty && tutorialSceneName != "PreLoad" ){
				SceneManager.Instance.SetNextScene(tutorialSceneName);
			}
			break;
		}				
			// --------------------------------------
			// 停止中.
			// --------------------------------------
		case SCENE_PHASE.PHASE_STOP:
		{
			break;
		}
		}
	}


	//--------------------------------------------------------------------------------
	// プリロード用のボイスDLの確認ポップアップ表示コルーチン
	//--------------------------------------------------------------------------------
	protected IEnumerator viewVoicePopup(){
		
		//ポップアップ側で条件分岐する。
		isVoicePopup = true;
		//キャラクタ登場演出
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "popup");
		// Plays the popup tween, then waits at least one frame and until pushVoiceDownloadYes or
		// pushVoiceDownloadNo clears isVoicePopup, then plays the tween back.
		tween.Play(true);
		yield return StartCoroutine( tween.WaitTween() );
		do yield return null; while(isVoicePopup);
		tween.Play(false);
	}	
	
    //--------------------------------------------------------------------------------
    // リロードコルーチン
    //--------------------------------------------------------------------------------
    protected override IEnumerator ResetCoroutine ()
	{
		yield return null;
	}
	
	
	//--------------------------------------------------------------------------------
	// ボイスDLの選択(はい)
	//--------------------------------------------------------------------------------
	public void pushVoiceDownloadYes(){
		isVoiceDownloadEnable = true;
		isVoicePopup = false;
	}
	//--------------------------------------------------------------------------------
	// ボイスDLの選択(いいえ)
	//--------------------------------------------------------------------------------
	public void pushVoiceDownloadNo(){
		isVoiceDownloadEnable = false;
		isVoicePopup = false;
	}

    //--------------------------------------------------------------------------------
    // 終了コルーチン(継承)
    //--------------------------------------------------------------------------------
	protected override sealed IEnumerator EndCoroutine ()
	{
        GameDataCache.unsetServerStatus(2147483648ul);
		
		isVoiceOnry = false;
		OverlayUIController.FadeOut(0.1f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
	}
		
    //--------------------------------------------------------------------------------
    // 毎フレーム実行(継承)
    //--------------------------------------------------------------------------------
    protected override void MovePlay ()
	{
        // Arrows follow the guide index: the left one is hidden at index 0, the right one at 8 or
        // more.
        if (this.guide.SelectIndex <= 0)
        {
            this.leftarrow.SetActive(false);
        }
		else
        {
			this.leftarrow.SetActive(true);
        }
        if ( this.guide.SelectIndex >= 8 )
        {
         this.rightarrow.SetActive (false);
        }
		else 
        {
			this.rightarrow.SetActive(true);
        }
		
		if (!this.isNextScene)
		{
			// Load progress is a fraction, e.g. 0.4567 sets the bar to 0.4567 and the label to
			// 45.67.
			float current_progress_temp = AssetBundleManager.Instance.GetAssetBundleLoadProgress ();
			this.currentProgress		= current_progress_temp * 100;
			
			
			//プログレスバー
			this.progressbar.value = current_progress_temp;

			// When the fraction reaches 1, success moves on and failure retries; a failure flagged
			// earlier also retries. isNextScene is set before each coroutine starts, so each one
			// starts only once.
			if (this.currentProgress >= 100)
			{
				//ダウンロード終了:成功した場合は次シーンに
				if( !AssetBundleManager.Instance.IsDownloadSuccess )
				{
					//失敗した場合はリトライ(再ダウンロード)
					this.isNextScene = true;
					StartCoroutine(this.retryDownload());
				}
				else
				{
					// Progress is pinned at 100 and the download status is reset before leaving.
					this.currentProgress = 100;
					this.isNextScene = true;
					AssetBundleManager.Instance.resetDownloadStatus();
					StartCoroutine (this.nextScene ());
				}
			}
			else
			{
				//ダウンロード失敗
				if( !AssetBundleManager.Instance.IsDownloadSuccess ){
					//ダウンロードを中断して失敗した場合はリトライ(再ダウンロード)
					this.isNextScene = true;
					StartCoroutine(this.retryDownload());
				}
			}
			
			// Truncated, not rounded, then printed with two decimals.
			double current_progress_string = this.ToRoundDown (this.currentProgress, 2);
            this.perText.text = current_progress_string.ToString("F2");
		}
	}
	
	/// <summary>
	/// Waits, shows the error popup with the manager's message, and blocks until OnCloseError;
	/// reloade then restarts the download.
	/// </summary>
	private IEnumerator retryDownload(){
		yield return new WaitForSeconds(1.0f);
		OverlayUIController.OpenPopup(
			"通信エラー", 
			"ゲームデータのダウンロードに失敗しました\n" + AssetBundleManager.Instance.ErrorMessage, 
			this.gameObject, 
			"OnCloseError"
		);
		
		isPopDisp = true;
		while(isPopDisp)yield return null;
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(this.reloade());
	}

	/// <summary>
	/// Resets the status, fetches the asset version again and restarts the same kind of download;
	/// isNextScene is cleared last, so MovePlay resumes polling only after the new download has
	/// started.
	/// </summary>
	private IEnumerator reloade(){
		AssetBundleManager.Instance.resetDownloadStatus();
		
		yield return StartCoroutine( AssetBundleManager.Instance.LoadAssetVersion( false ) );
		
		yield return new WaitForSeconds(0.5f);
		
		if (!isVoiceOnry) {
			base.StartCoroutine(AssetBundleManager.Instance.PreLoadAssetBundle(isVoiceDownloadEnable, null, false, true));
		} else {
			base.StartCoroutine(AssetBundleManager.Instance.LoadVoiceAssetBundle());
		}
		yield return new WaitForSeconds(0.1f);
		this.isNextScene = false;
	}
	
	public void OnCloseError(){
		isPopDisp = false;
	}
	
    //--------------------------------------------------------------------------------
    // 次シーンに行くコルーチン
    //--------------------------------------------------------------------------------
	private IEnumerator nextScene ()
	{
		MBEDebug.Log ("progressId = " + GameDataCache.TutorialProgress );
		MBEDebug.Log ("PRELOAD = " + 8);
		
		//preload progress
		if(GameDataCache.TutorialProgress == checkTutorialProgressId){
			// Only at the preload step is progress 8 reported with the voice choice; the next
			// scene is then read from the start data's tutorial progress.
			MBEDebug.Log ("update progress ");
			int preloadVoice = isVoiceDownloadEnable ? VOICE_DOWNLOAD_ENABLE : VOICE_DOWNLOAD_DISABLED;
			yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(8, 1, null, false, preloadVoice));
			nextSceneName = getNextSceneName( GameDataCache.GameStartData.tutorialProgress);
			MBEDebug.Log ("nextSceneName : " + nextSceneName);
		}
		isVoiceOnry = false;
		// An empty name falls back to "Start"; otherwise the static name is cleared before use so
		// it does not carry into a later load.
		if(nextSceneName == string.Empty){
			SceneManager.Instance.SetNextScene ("Start");
		}else{
			string nscene = nextSceneName;
			nextSceneName = string.Empty;
			MBEDebug.Log ("preload next scene = " + nscene);
			SceneManager.Instance.SetNextScene (nscene);
		}
	}
	
	private string getNextSceneName(TutorialProgressData progress){
		
		// Null progress gives an empty name, which LoadCoroutine treats as staying on this scene.
		if(progress == null){
			MBEDebug.Log ("progress is null");
			return string.Empty;
		}

		MBEDebug.Log ("progress status : " + progress.status);
		MBEDebug.Log ("progress progressId : " + progress.progressId);

		if(progress.status == 1)
		{
		// Status 1 advances one step: 12 or more ends the tutorial with an empty name, and step 5
		// first marks the next battle as the first battle. For example, progressId 4 gives step 5
		// and that step's scene. Any other status goes to "Start".
		int nextProgress = progress.progressId + 1;
			MBEDebug.Log ("nextProgress : " + nextProgress);
			if(nextProgress >= 12)
			{
				MBEDebug.Log ("progress is END");
				return string.Empty;
            }
			
			if(nextProgress == 5)
		    {
				TutorialBattleScene.s_RunnableType = TutorialDefine.RUNNABLE_TYPE.FIRST_BATTLE;
			}
			
			MBEDebug.Log ("next tutorial");
			
			return TutorialDefine.getChangeSceneName((TutorialDefine.TUTORIAL_TYPE)nextProgress);
		}else{
			MBEDebug.Log ("next scene = StartScene");
			return "Start";
		}
	}
	
	/// <summary>
	/// double変数で指定精度以降を切捨てる
	/// </summary>
	/// <param name="dValue">Value</param>
	/// <param name="iDigits">桁数</param>
	/// <returns></returns>
	private double ToRoundDown(float dValue, int iDigits)
	{
	    // Cuts toward zero at the given digits: 12.349 with 2 gives 1234.9, floored to 1234, so
	    // 12.34; -1.239 gives -123.9, ceilinged to -123, so -1.23.
	    double dCoef = System.Math.Pow(10, iDigits);
	
		return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef : 
			System.Math.Ceiling(dValue * dCoef) / dCoef;
	}

	public void shiftBack() {
		SoundManager.Instance.PlaySE ("SE_Common5", 0.5f);
		// Moves the guide one page back; MovePlay updates the arrows on its next run.
		guide.onShift (-1);
	}

	public void shiftNext() {
		SoundManager.Instance.PlaySE ("SE_Common5", 0.5f);
		guide.onShift (1);
	}
	
	/// <summary>
	/// Reached by name through SendMessage from VoiceIcon, so renaming it breaks that call; it
	/// stops every icon's AudioSource.
	/// </summary>
	private void StopCharacterVoice(){
		foreach(VoiceIcon icon in voiceIconList){
			icon.GetComponent<AudioSource>().Stop();
		}
	}
}
