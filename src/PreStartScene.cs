/*
 * Runs the title screen. After stopping sound and fading in, it keeps requesting app information
 * until GameDataCache.AppInfo is set. It then starts tracking once per process and allows moving
 * on to "PreLoad", either by a button press or automatically after five seconds.
 */
using UnityEngine;
using System.Collections;


public class PreStartScene : Scene {
	//--------------------------------------------------------------------------------
	// タイトル画面パネル
	//--------------------------------------------------------------------------------
	[SerializeField]
	private GameObject titleInfoPanel;

	[SerializeField]
	private GameObject titleInfoColliderPanel;

	/// <summary>
	/// Stays false until AppInfo has arrived, so an earlier button press is ignored.
	/// </summary>
	private bool isPushEnable;

	private int PartyTrackAppId = 0;
	private string PartyTrackAppKey = "YOUR_PARTYTRACK_APP_KEY";
	/// <summary>
	/// Static, so the tracking start runs once even when this scene loads again.
	/// </summary>
	private static bool isPartyStart = false;

	//--------------------------------------------------------------------------------
    // 初期化(継承)
    //--------------------------------------------------------------------------------
    protected override void Initialize ()
	{
		PaymentPlugin.NSLog("[application_info]kadenshojo.v12893");
		
		//起動時の一時キャッシュ掃除
		LocalCache.getInstance.cleanOldTemporaryCache();
		DataCacheConnector connector = GameDataCache.getCacheConnector;

		isGetAppInfo = false;
		isPushEnable = false;
	}
	
    //--------------------------------------------------------------------------------
    // ロード画面生成コルーチン(継承)
    //--------------------------------------------------------------------------------
    protected override IEnumerator LoadCoroutine ()
	{
		MBEDebug.Log ("LoadCoroutine");

		//BGMStop
		SoundManager.Instance.StopAllSound(0.0f);
		
		if(OverlayUIController.IsLoadingView){
			OverlayUIController.loadingEnd(true);
			yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitLoadingAction());
		}
		MBEDebug.Log ("IsLoadingView check end");
		
		//フェードイン
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		
		
		titleInfoPanel.SetActive(true);
		titleInfoColliderPanel.SetActive(true);

        // isCheckClosed stays true for the whole app-information loop and is cleared after it.
        GameDataCache.isCheckClosed = true;
		//お知らせ取得
		do{
			// APIのコールが重なると判定処理が煩雑になりそうなので、通信コネクタをコールしているシーンでは
			// 通信コネクタが破棄状態になるのを待つ。
			yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECTOR_TYPE.API));

			// Each pass waits for API connectors to be gone before and after the request and waits
			// while any popup is open. If AppInfo is still null, it pauses two more seconds before
			// trying again.
			SceneManager.Instance.multiLoad(0uL, 
                14680064uL,
				null, 
				false,
				false,
				"PreStart",
				true
				);
			// 通信コネクタが破棄状態になるのを待つ。
			yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECTOR_TYPE.API));

			do {
				yield return new WaitForSeconds(0.2f);
			} while(OverlayUIController.checkPopupOpen());

			if( GameDataCache.AppInfo == null ) { yield return new WaitForSeconds(2.0f); }

		}while(GameDataCache.AppInfo == null);

        GameDataCache.isCheckClosed = false;

		if(!isPartyStart){
			Partytrack.start( PartyTrackAppId, PartyTrackAppKey );
			isPartyStart = true;
		}
		
		isPushEnable = true;
		//一定時間経過したら次へ
		yield return new WaitForSeconds(5.0f);
		// Moves on after five seconds even without a press; a press before then sets the next
		// scene too.
		pushChangeScene();

		Scene.fButtonEnable = true;
	}

    //--------------------------------------------------------------------------------
    // 終了コルーチン(継承)
    //--------------------------------------------------------------------------------
	protected override IEnumerator EndCoroutine (){
		
		// The fade-out finishes before setLobiRecActive(true) is called.
		OverlayUIController.FadeOut(0.1f, Color.black);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

        LobiRecManager.Instance.setLobiRecActive(true);
	}

	//--------------------------------------------------------------------------------
	// ボタン押下時 次へ
	//--------------------------------------------------------------------------------
	public void pushChangeScene(){
		

		if(!isPushEnable)return;
		StartCoroutine(this.changeScene());
	}
	
	public IEnumerator changeScene(){
		
		SceneManager.Instance.SetNextScene ("PreLoad");
		yield break;
	}
}
