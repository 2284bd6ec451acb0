/*
 * Base component for a game scene, driven by a phase state machine. Awake shows the camera object
 * but keeps its Camera disabled and the container hidden, registers the header/footer callback and
 * runs Initialize. Activation, ResetScene and EndScene then step scenePhase through the lifecycle,
 * waiting on subclass coroutines between steps. Each frame, Update reads the first touch, calls
 * OnChangeScenePhase when the phase differs from the previous frame, and calls the Move hook for
 * the current phase. The base also offers a blocking popup, a one-time tutorial and reactions to
 * server status bits.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Volt/Scene/Scene")]
[System.Serializable]
public class Scene : MonoBehaviour
{
	/// <summary>
	/// Phases in the order the lifecycle methods set them; Update has a per-frame hook only for
	/// START, RESET, LOAD, PLAY and STOP, so END and UNLOAD get none.
	/// </summary>
	public enum SCENE_PHASE
	{
		PHASE_START		= 0,
		PHASE_RESET		= 1,
		PHASE_LOAD		= 2,
		PHASE_PLAY		= 3,
		PHASE_END		= 4,
		PHASE_UNLOAD	= 5,
		PHASE_STOP		= 6,
	}

	public enum TOUCH_STATUS
	{
		NONE		= 0,
		ON_PUSH		= 1,
		ON_PRESS	= 2,
		ON_RELEASE	= 3,
	}

	public const int SCENE_TYPE_DEFAULT 	= 0;
	public const int SCENE_TYPE_HOME		= 1;
	public const int SCENE_TYPE_QUEST		= 2;

	protected TOUCH_STATUS touchStatus =  TOUCH_STATUS.NONE;
	[SerializeField] protected SCENE_PHASE scenePhase = SCENE_PHASE.PHASE_START;
	/// <summary>
	/// Phase seen in the previous Update; comparing it with scenePhase makes OnChangeScenePhase
	/// fire once per change.
	/// </summary>
	protected SCENE_PHASE memScenePhase = SCENE_PHASE.PHASE_START;

	public GameObject cameraObject;
	public GameObject activeContainer;
	protected Vector3 touchVec = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// When false, ResetScene does nothing, and EndScene skips its phase steps but still frees the
	/// caches.
	/// </summary>
	private bool isReset = true;
	public bool IsReset 
	{
		get { return isReset; }
		set { isReset = value; } 
	}

	protected bool isWaitSubSceneLoad = false;

	protected bool isGetAppInfo = true;

	public bool IsWaitSubSceneLoad 
	{
		get { return isWaitSubSceneLoad; }
	}

	/// <summary>
	/// Set while an OpenPopupCommon popup is open; OnClosePopup clears it, which releases the
	/// waiting coroutine.
	/// </summary>
	protected bool isPopUpDisp = false;
	protected bool isLoadError = false;

	public static bool fButtonEnable = false;

	//=========================================================================
	// 初期化
	//=========================================================================
	void Awake()
	{
		if(cameraObject != null)
			cameraObject.SetActive(true);

		if(cameraObject != null)
			cameraObject.GetComponent<Camera>().enabled = false;

		if(activeContainer != null)
			activeContainer.SetActive(false);

		SceneManager sm = SceneManager.Instance;

		ChangeScenePhase(SCENE_PHASE.PHASE_START);

		sm.setOnCreateHeaderAndFooterFunc( 
			new SceneManager.onCreateHeaderAndFooter(onCreateHeaderAndFooter) );

		Initialize();
	}
	void Start()
	{
		PaymentPlugin.init();
	}

	//=========================================================================
	// 更新
	//=========================================================================
	void Update()
	{
		// タッチイベント
		TouchEvent();

		// フェーズ
		if (scenePhase != memScenePhase) OnChangeScenePhase();

		// Stored after the check so each change is reported once; a phase that is set and then
		// restored between two Updates is never reported.
		memScenePhase = scenePhase;

		switch(scenePhase)
		{
		case SCENE_PHASE.PHASE_START:		MoveStart();		break;
		case SCENE_PHASE.PHASE_RESET:		MoveReset();		break;
		case SCENE_PHASE.PHASE_LOAD:		MoveLoad();			break;
		case SCENE_PHASE.PHASE_PLAY:		MovePlay();			break;
		case SCENE_PHASE.PHASE_STOP:		MoveStop();			break;
		}
	}

	//=========================================================================
	// タッチイベント
	//=========================================================================
	protected void TouchEvent()
	{
		// タッチ入力
		if(Input.touchCount > 0) {
			// Only touch 0 is read; its 2D position fills touchVec with a z of 0, and the last
			// position stays in touchVec after the finger lifts.
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				touchStatus = TOUCH_STATUS.ON_PUSH;
				touchVec = Input.GetTouch(0).position;
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary) {
				touchStatus = TOUCH_STATUS.ON_PRESS;
				touchVec = Input.GetTouch(0).position;
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
				touchStatus = TOUCH_STATUS.ON_RELEASE;
				touchVec = Input.GetTouch(0).position;
			}
		} else {
			touchStatus = TOUCH_STATUS.NONE;
		}
	}

	//=========================================================================
	// シーンロード
	//=========================================================================
	private IEnumerator Load()
	{	
		SceneManager.Instance.multiLoad( 0, 0 , null, true, true, string.Empty, true);
		// LoadCoroutine and EndLoadCoroutine are started by name, so renaming either method breaks
		// this at run time rather than at compile time.
		yield return StartCoroutine("LoadCoroutine");
		yield return StartCoroutine("EndLoadCoroutine");
	}

	private IEnumerator EndLoadCoroutine()
	{
		SceneManager.Instance.checkLoginTime();
		ChangeScenePhase(SCENE_PHASE.PHASE_PLAY);
		yield return null;
	}
	//=========================================================================
	// シーン起動
	//=========================================================================
	public void Activation()
	{
		// The scene becomes visible, the phase becomes LOAD before Load starts, and
		// EndLoadCoroutine sets PLAY when loading ends.
		if(activeContainer != null)
			activeContainer.SetActive(true);

		if(cameraObject != null)
			cameraObject.GetComponent<Camera>().enabled = true;

		ChangeScenePhase(SCENE_PHASE.PHASE_LOAD);
		StartCoroutine("Load");
	}

	//=========================================================================
	// シーンリセット
	//=========================================================================
	public IEnumerator ResetScene()
	{
		// The steps are RESET while ResetCoroutine runs, LOAD while Load runs, and PLAY at the
		// end; a caller can yield on this coroutine to wait for the whole reset.
		if(isReset)
		{
			ChangeScenePhase(SCENE_PHASE.PHASE_RESET);
			yield return StartCoroutine("ResetCoroutine");

			ChangeScenePhase(SCENE_PHASE.PHASE_LOAD);
			yield return StartCoroutine("Load");
		}
	}

	public virtual IEnumerator closeAnimation() {
		yield return null;
	}

	//=========================================================================
	// シーン終了
	//=========================================================================
	public IEnumerator EndScene()
	{
		// Each coroutine finishes before the next phase is set: END, EndCoroutine, UNLOAD,
		// UnloadCoroutine, then STOP.
		if(isReset)
		{
			ChangeScenePhase(SCENE_PHASE.PHASE_END);
			yield return StartCoroutine("EndCoroutine");

			ChangeScenePhase(SCENE_PHASE.PHASE_UNLOAD);
			yield return StartCoroutine("UnloadCoroutine");

			ChangeScenePhase(SCENE_PHASE.PHASE_STOP);
		}
		// This cleanup runs whether or not isReset allowed the phase steps.
		LocalCache.getInstance.cleanBinary();
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// 変化通知用ファンクション.
	/// </summary>
	public virtual void NotifyChanged() {
		
	}
	
	public virtual IEnumerator NotifyCheckServerStatus() {
		yield return null;
	}

	protected IEnumerator startSimpleTutorial(string checkKey, string assetName, int range) {
		
		// The flag is kept per device by appending the device id to checkKey; the tutorial runs
		// only when nothing is stored there, and "1" is saved afterwards so it shows once.
		string clearFlag = PlayerPrefs.GetString(checkKey + Account.Instance.getDeviceId());
		if(clearFlag.Length == 0) {

			// The tutorial prefab is parented to this scene at unit scale and local origin, then
			// polled each frame until checkFinished is true.
			GameObject obj = (GameObject)Instantiate(Resources.Load("Tutorial/TutorialSimple", typeof(GameObject)));
			TutorialSimple ts = obj.GetComponent(typeof(TutorialSimple)) as TutorialSimple;
			ts.tutorialInitialize(range, assetName, null);
			obj.transform.parent = gameObject.transform;
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			float px = 0.0f;
			float py = 0.0f;
			
			Vector3 viewPos = new Vector3(px, py, 0.0f);
			obj.transform.localPosition = viewPos ;
			while(!ts.checkFinished()) {
				yield return null;
			}
			Destroy(obj);
			PlayerPrefs.SetString(checkKey + Account.Instance.getDeviceId(), "1");
		}
		yield return null;
	}

	//=========================================================================
	// サーバーの状態変化を確認する
	//=========================================================================
	public IEnumerator checkServerStatus(int sceneType = 0)
	{
		// The status is read once into a local, so resetting GameDataCache.ServerStatus in the
		// bit-31 branch does not stop the later bit checks. The popups are awaited in turn: with
		// bits 31 and 30 both set, the second popup opens after the first closes, and its
		// SetNextScene call comes last.
		ulong serverStatus = GameDataCache.ServerStatus;
		if( (serverStatus & (1ul << 6)) != 0 )
		{
			GameDataCache.activeUserList.Clear();
		}
		if ( (serverStatus & (1ul << 31)) != 0 )
		{
			yield return StartCoroutine( OpenPopupCommon( "データ更新", "新しいゲームデータがあります。\nデータを更新します", "PreLoad" ) );
			var hafScene = SceneManager.Instance.getHeaderFooterScene();
			if( hafScene != null ) {
				hafScene.gameObject.SetActive(false);
			}
			GameDataCache.ServerStatus = 0;
		}
		if ( (serverStatus & (1ul << 30)) != 0 )
		{
			yield return StartCoroutine( OpenPopupCommon( "お知らせ", "日付が更新されました。\nタイトルに戻ります", "Start" ) );
			GameDataCache.gachaShopList.Clear();
			GameDataCache.GachaStepupInfoList.Clear();
		}
		if ( (serverStatus & (1ul << 29)) != 0 )
		{
			GameDataCache.cardStoryList.Clear();
			GameDataCache.mainStoryList.Clear();
		}
		// ユーザーステータス
		if ( (serverStatus & (1ul << 0)) != 0 )
		{
			GameDataCache.GUserStatus = null;
		}
		if ( (serverStatus & (1ul << 9)) != 0 )
		{
			GameDataCache.MailList = null;
		}
		if ( (serverStatus & (1ul << 28)) != 0 )
		{
			PlayerPrefs.SetInt( "buy_payment_count", 0);
			PlayerPrefs.SetInt( "payment_age", 0);
			PlayerPrefs.SetString( "payment_month", string.Empty);

		}
	}

	//=========================================================================
	// 汎用ポップアップ
	//=========================================================================
	public IEnumerator OpenPopupCommon( string title, string message, string nextSceneName = "" )
	{
		// If a popup is already open, the call returns at once without opening another one or
		// setting a next scene.
		if(isPopUpDisp == false)
		{
			OverlayUIController.OpenPopup( title, message,  this.gameObject, "OnClosePopup" );
			isPopUpDisp = true;
			// Yields each frame until OnClosePopup clears the flag; the next scene is set only
			// after the close, and an empty name leaves it unset.
			while(isPopUpDisp == true)
			{
				yield return null;
			}

			if( nextSceneName != string.Empty )
			{
				SceneManager.Instance.SetNextScene( nextSceneName );
			}
		}
	}

	public virtual void onCreateHeaderAndFooter() {}


	//=========================================================================
	// 汎用ポップアップ
	//=========================================================================
	public void OnClosePopup()
	{
		isPopUpDisp = false;
	}

	//=========================================================================
	// シーンフェーズ変化
	//=========================================================================
	protected virtual void OnChangeScenePhase()
	{
		// The base does nothing; an override can read scenePhase, which already holds the new
		// phase when Update calls this.
		switch(scenePhase)
		{
		case SCENE_PHASE.PHASE_START:		break;
		case SCENE_PHASE.PHASE_RESET:		break;
		case SCENE_PHASE.PHASE_LOAD:		break;
		case SCENE_PHASE.PHASE_PLAY:		break;
		case SCENE_PHASE.PHASE_STOP:		break;
		}
	}

	//=========================================================================
	// 以下は継承先で実装
	//=========================================================================
	protected virtual void Initialize(){}

	/// <summary>
	/// These steps run inside ResetScene, EndScene and Load, and each base version yields a single
	/// frame.
	/// </summary>
	protected virtual IEnumerator ResetCoroutine()
	{ yield return null; }

	protected virtual IEnumerator EndCoroutine()
	{ yield return null; }

	protected virtual IEnumerator LoadCoroutine()
	{ yield return null; }

	protected virtual IEnumerator UnloadCoroutine()
	{ yield return null; }

	protected virtual void MoveStart(){}
	protected virtual void MoveReset(){}
	protected virtual void MoveLoad(){}
	protected virtual void MovePlay(){}
	protected virtual void MoveEnd(){}
	protected virtual void MoveUnload(){}
	protected virtual void MoveStop(){}

	//=====================================================================
	// シーンステータス設定
	//=====================================================================
	public void ChangeScenePhase(SCENE_PHASE phase)
	{
		// This only stores the phase; Update notices the change on its next run and calls
		// OnChangeScenePhase.
		scenePhase = phase;
	}

	public void SetPhase(Scene.SCENE_PHASE phase)
	{	
		// Setting both fields makes the change silent, because Update sees no difference and does
		// not call OnChangeScenePhase.
		scenePhase = phase;
		memScenePhase = phase;
	}

	//=====================================================================
	// デバッグ表示
	//=====================================================================
	[ContextMenu("Debug Message")]
	protected virtual void DebugMessage()
	{
	}

	[HideInInspector]
	public delegate void callbackFunction();
}
