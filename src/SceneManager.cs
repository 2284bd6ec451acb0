using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static BattleManager;
using static QuestResultData;

public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Seconds waitLoadHeaderFooter polls by default before giving up.
	/// </summary>
	private const float WAIT_LOAD_LIMIT = 5.0f;

	public const string HEADERANDFOOTER_SCENE_NAME = "headerandfooter";

	// Scene names read by their ToString (a background's name without its "background_" prefix).
	public enum SceneName
	{
		homeBG,
		headerandfooter,
	}

	public delegate void onCreateHeaderAndFooter();
	/// <summary>
	/// Main scenes by name; the active one is parented to uiRoot, while cached inactive ones sit
	/// under this manager.
	/// </summary>
	private Dictionary<string, Scene> sceneMap = new Dictionary<string, Scene>();
	/// <summary>
	/// Additive overlays by name; ChangeScene's clear branch destroys them all, and the other
	/// branches keep them.
	/// </summary>
	private Dictionary<string, SceneMapData> addSceneMap = new Dictionary<string, SceneMapData>();
	/// <summary>
	/// Scratch list, because sceneMap cannot be modified while it is being enumerated in
	/// ChangeScene.
	/// </summary>
	private List<string> deleteSceneList = new List<string>();
	private string currentSceneName = string.Empty;
	private string nextSceneName = string.Empty;
	/// <summary>
	/// Destination requested by SetErrorNextScene while a load was running; it becomes a full-clear
	/// change once that load ends.
	/// </summary>
	private string errorNextScene = string.Empty;
	private Scene currentScene;

	/// <summary>
	/// isAdditiveClear is tested first in ChangeScene, then isClear, and otherwise the cache branch
	/// runs, where isDestroy picks destroy over hide; isReset goes to EndScene and gates the asset
	/// bundle reset.
	/// </summary>
	private bool isClear    = false;
	private bool isDestroy  = false;
	private bool isAdditiveClear = false;
	/// <summary>
	/// True while ChangeScene or AddScene runs, so Update starts nothing else and SetErrorNextScene
	/// defers.
	/// </summary>
	private bool isLoading  = false;
	private Queue<string> addSceneQueue = new Queue<string>();
	private Transform uiRoot;
	private bool isReset = false;
	/// <summary>
	/// Epoch placeholder; it is overwritten with the local current time when the singleton is first
	/// resolved.
	/// </summary>
	public static DateTime memLoginTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	private bool isLogin = false;
	private HeaderAndFooterScene hfScene = null;
	private onCreateHeaderAndFooter onCreateHeaderAndFooterFunc;
	/// <summary>
	/// Static, consumed by multiLoad: a request marked pre is sent only while this is true, and
	/// each sent request sets it back to false.
	/// </summary>
	private static bool isPreload = false;
	/// <summary>
	/// Stays true until the first ChangeScene, so resume handling in OnApplicationPause is skipped
	/// before then.
	/// </summary>
	private static bool isFirstInitialize = true;

	#region -- Singleton Pattern --

	private static SceneManager instance = null;

	public static SceneManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Reuses a manager already in the scene; a new GameObject is created only when
				// none exists.
				instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
				
				if (instance == null)
				{
					var obj = new GameObject("SceneManager");
					instance = obj.AddComponent<SceneManager>();
				}
				// Reset whenever the cached reference is null, which is the login time
				// checkLoginTime compares against.
				memLoginTime = DateTime.Now;
			}
			return instance;
		}
	}

	/// <summary>
	/// Polls once per frame and ends silently after waitTime seconds even if nothing was found, so
	/// callers must check getHeaderFooterScene again afterwards.
	/// </summary>
	public IEnumerator waitLoadHeaderFooter(float waitTime = WAIT_LOAD_LIMIT)
	{
		var startTime = Time.time;
		while(null == getHeaderFooterScene())
		{
			if(Time.time - startTime > waitTime)
				yield break;
			yield return null;
		}
	}

	public HeaderAndFooterScene getHeaderFooterScene()
	{
		// Unity's overloaded == also treats a destroyed component as null, so a header destroyed
		// by a full clear is searched for again.
		if(hfScene == null)
		{
			// Searched for only after AddScene has registered it, and then by its GameObject name.
			if( addSceneMap.ContainsKey(HEADERANDFOOTER_SCENE_NAME))
			{
				var hfObj = GameObject.Find( HEADERANDFOOTER_SCENE_NAME );
				if( hfObj != null )
				{
					hfScene = hfObj.GetComponent<HeaderAndFooterScene>();
				}
			}
		}
		return hfScene;
	}

	/// <summary>
	/// Holds a single delegate; each call replaces the previous one rather than adding to it.
	/// </summary>
	public void setOnCreateHeaderAndFooterFunc( SceneManager.onCreateHeaderAndFooter func )
	{
		onCreateHeaderAndFooterFunc = func;
	}

	#endregion

	private void Start()
	{
		//GameObjectを変更しない
		DontDestroyOnLoad(gameObject);

		// The level loaded at startup becomes the first cached scene, and its parent becomes the
		// shared UI root for all later scenes.
		currentSceneName = Application.loadedLevelName;
		var tmpObj   = GameObject.Find(currentSceneName);
		currentScene = tmpObj.GetComponent<Scene>();

		if (currentScene != null)
		{
			sceneMap.Add(currentSceneName, currentScene);
			uiRoot = currentScene.gameObject.transform.parent;
			currentScene.Activation();
		}

		PushNotificationController.RegisterNotification();
		PushNotificationController.ClearNotification();

		Application.targetFrameRate = 30;
	}
	
	//---------------------------------------.
	private void Update()
	{
		//シーン読み込み処理.
		if(isLoading == false)
		{
			// Priority per frame is a pending scene change, then one queued additive scene, then a
			// deferred error scene. The last only sets fields, so the change itself starts next
			// frame.
			if(nextSceneName.Length > 0)
			{
				//シーン読み込みコルーチン.
				StartCoroutine(ChangeScene());	
			}
			else if(addSceneQueue.Count > 0)
			{
				//シーン読み込みキューを処理.
				StartCoroutine(AddScene());	
			}
			else if(errorNextScene.Length > 0)
			{
				nextSceneName = errorNextScene;
				isReset = true;
				isClear = true;
				isDestroy = false;
				isAdditiveClear = false;
				errorNextScene = string.Empty;
			}
		}
	}

	/// <summary>
	/// アプリがバックグランド<->フォアグランドに遷移時呼ばれます
	/// </summary>
	/// <param name="pauseStatus"></param>
	void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus false means the app has returned to the foreground.
		if( isFirstInitialize == false && pauseStatus == false )
		{
			// ネットワーク接続時処理
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				// ゲームユーザーステータスはデフォで引く
				ulong callApiFlag = 2097152ul;

				// The present-count flag is added only when a header exists to show it.
				var hf = getHeaderFooterScene();

				if(hf!= null)
				{
					//プレゼント件数.
					callApiFlag |= 131072ul;
				}
				StartCoroutine(updatehfScene( callApiFlag ));
			}

			// Runs on every resume after the first scene change, even without network.
			checkLoginTime();

			PushNotificationController.ClearNotification();
		}
		// Going to the background pauses an active capture that is not already paused.
		if(pauseStatus && LobiRecManager.Instance.IsCapturing && !LobiRecManager.Instance.IsPause)
		{
			LobiRecManager.Instance.pause();
		}
	}

	public void checkLoginTime()
	{
		MBEDebug.Log("checkLoginTime");
		MBEDebug.Log("memLoginTime : " + memLoginTime);
		MBEDebug.Log("nowTime : " + DateTime.Now);
		// Both times are formatted with a day-only pattern, so these compare calendar days at
		// midnight.
		var memday = UnixTime.getUnixTimeByFormat( memLoginTime, "yyyy-MM-dd 00:00:00" );
		var nowday = UnixTime.getUnixTimeByFormat( DateTime.Now, "yyyy-MM-dd 00:00:00" );
		if(memday < nowday)
		{
			MBEDebug.Log("memday < nowday");
			var nowtime = UnixTime.getUnixTime( DateTime.Now );
			// memday plus 14400 s (4 h) plus 86400 s (1 day) is 04:00 on the day after the
			// remembered day. Login at 23:00 on the 10th with the app resumed at 03:00 on the 11th
			// gives no reload, while a resume at 05:00 on the 11th does.
			var targetTime = UnixTime.createDateTimeByUnixTime( memday + 14400L + 86400L );
			if(nowtime >= UnixTime.getUnixTime(targetTime))
			{
				MBEDebug.Log("reload login");
				// Sets a fixed status value that the log line labels as a login reload.
				GameDataCache.ServerStatus = 1073741824ul;
			}
		}
		else
		{
			MBEDebug.Log("memday >= nowday");
			var nowtime = UnixTime.getUnixTime( DateTime.Now );
			var memtime = UnixTime.getUnixTime( memLoginTime );
			// 04:00 on the remembered day. For example, a login at 02:00 followed by a resume at
			// 06:00 the same day triggers the reload, but a login at 05:00 does not.
			var baseTime = UnixTime.getUnixTimeByFormat( memLoginTime, "yyyy-MM-dd 04:00:00" );
			if(memtime < baseTime && nowtime >= baseTime)
			{
				MBEDebug.Log("reload login");
				GameDataCache.ServerStatus = 1073741824ul;
			}
		}
	}

	void OnApplicationFocus( bool focusStatus )
	{
	}

	public void onChangeLogin()
	{
		MBEDebug.LogWarning("onChangeLogin");
		isLogin = true;
	}

	private IEnumerator updatehfScene(ulong callApiFlag)
	{
		var hfScene = getHeaderFooterScene();
		if(hfScene != null)
		{
			//インスタンス破棄待ち
			yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ));
			//ゲームステータス問い合わせ
			SceneManager.Instance.multiLoad( 0, callApiFlag, null, false, true, "Start", true );
			//インスタンス破棄待ち
			yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType( ConnectorManager.CONNECT_MULTI ));

			if((callApiFlag & 131072ul) != 0)
			{
				hfScene.updateHeaderFooterUI();
			}
			//フッター隊長画像を更新.
			yield return StartCoroutine(changeFooterIcon(true));
		}
	}

	/// <summary>
	/// Sets the trade footer button to SITUATION4 while the shop campaign is open and to DEFAULT
	/// otherwise, optionally after the header's connection finishes.
	/// </summary>
	public IEnumerator changeFooterIcon(bool isWaitConnect)
	{
		HeaderAndFooterScene hfScene = null;
		if((hfScene = getHeaderFooterScene()) == null)
		{
			yield break;
		}
		
		if(isWaitConnect)
		{
			yield return StartCoroutine(hfScene.waitConnect());
		}

		//フッター隊長画像を更新.
		if(GameDataCache.isShopCampaignOpen())
		{
			hfScene.setFooterButtonChangeSituation("trade",HeaderAndFooterScene.HFButtonSituation.SITUATION4);
		}
		else
		{
			hfScene.setFooterButtonChangeSituation("trade",HeaderAndFooterScene.HFButtonSituation.DEFAULT);
		}
	}

	/// <summary>
	/// Always a full clear with reset; while loading, the name is parked and picked up by
	/// ChangeScene, AddScene or Update once loading ends.
	/// </summary>
	public void SetErrorNextScene(string sceneName)
	{
		if(isLoading == false)
		{
			nextSceneName = sceneName;
			isReset = true;
			isClear = true;
			isDestroy = false;
			isAdditiveClear = false;
		}
		else
		{
			errorNextScene = sceneName;
		}
	}
	
	/// <summary>
	/// Full clear: every cached and additive scene is destroyed and the level is loaded
	/// non-additively. Unlike SetErrorNextScene, this does not check isLoading.
	/// </summary>
	public void SetNextScene(string sceneName)
	{
		MBEDebug.LogWarning("setNextScene:" + sceneName);
		nextSceneName = sceneName;
		isReset = true;
		isClear = true;
		isDestroy = false;
		isAdditiveClear = false;
	}

	/// <summary>
	/// ChangeScene destroys the old scene and every cached scene other than the target, then reuses
	/// or additively loads the target.
	/// </summary>
	public void SetNextSceneAdditive(string sceneName,bool isReset = true)
	{
		nextSceneName = sceneName;
		this.isReset = isReset;
		isClear = false;
		isDestroy = false;
		isAdditiveClear = true;
	}

	/// <summary>
	/// The current scene is hidden and kept under this manager, and the target is reused from
	/// sceneMap if cached.
	/// </summary>
	public void SetNextSceneOnCache(string sceneName,bool isReset = false)
	{
		nextSceneName = sceneName;
		this.isReset = isReset;
		isClear = false;
		isDestroy = false;
		isAdditiveClear = false;
	}
	
	/// <summary>
	/// Like the cached mode, but the previous scene is destroyed and dropped from sceneMap instead
	/// of hidden.
	/// </summary>
	public void SetNextSceneOnDestroy(string sceneName)
	{
		nextSceneName = sceneName;
		isReset = true;
		isClear = false;
		isDestroy = true;
		isAdditiveClear = false;
	}
	
	public void SetAdditiveScene(string sceneName)
	{
		// Duplicates are checked only against loaded scenes, not the queue, so a name queued twice
		// is handled by AddScene finding it already registered.
		if(addSceneMap.ContainsKey(sceneName) == false)
		{
			addSceneQueue.Enqueue(sceneName);	
		}
		else if(sceneName == HEADERANDFOOTER_SCENE_NAME && onCreateHeaderAndFooterFunc != null )
		{
			//作成済みの場合登録関数を呼ぶ
			onCreateHeaderAndFooterFunc();
		}
	}

	public void DestroyAdditiveScene(string sceneName)
	{
		StartCoroutine(DestroySceneByAdditive(sceneName));
		return;
	}
	
	public void SetBackGroundScene(string bgName)
	{
		// Backgrounds are additive scenes named with a "background_" prefix.
		SetAdditiveScene( "background_" + bgName );
	}
		
	//---------------------------------------.
	private IEnumerator ChangeScene()
	{
		bool isCallResetScene = false;
		isLoading = true;
		isFirstInitialize = false;
		Scene oldScene = currentScene;

		// Connections are dropped before anything else, whether or not the scene actually changes.
		ConnectorManager.getInstance.destroyConnection();

		if(currentSceneName == nextSceneName)
		{
			//現在のシーン名と同じなので何も処理しない.
			MBEDebug.LogWarning("ChangeScene currentScene = nextSceneName : " + nextSceneName);
			// When asking for the current scene, nothing is torn down; only the static
			// button-enable flag is restored.
			Scene.fButtonEnable = true;
		}
		else
		{
			string prevSceneName = currentSceneName;
			
			if(nextSceneName == "LoginBonus")
			{
				isLogin = false;
			}
			
			// A pending login flag or login bonus data redirects a trip home to LoginBonus and
			// starts a login request first.
			if(isLogin || GameDataCache.LoginBonusData != null)
			{
				if(nextSceneName == "home")
				{
					Instance.LoadLogin();
					
					nextSceneName = "LoginBonus";
					isLogin = false;
				}
			}
			
			//シーン名を更新する.
			currentSceneName = nextSceneName;
			//ローディング中シーン変更禁止設定.
			var hfscene = getHeaderFooterScene();
			if(hfscene != null)
			{
				// Footer buttons are disabled for the whole transition and re-enabled at the end,
				// so the player cannot start another change mid-load.
				hfscene.setFooterButtonEnable(false);
			}


			if(currentScene != null)
			{
				// The manager's reset flag is passed to the outgoing scene before its EndScene
				// runs.
				currentScene.IsReset = isReset;
				MBEDebug.LogWarning("EndScene : " + currentScene.IsReset);
				yield return StartCoroutine(currentScene.EndScene());
			}

			// シーン変わる時にとりあえずここでLoadした情報 リセット
			if( AssetBundleManager.Instance.IsLoadedLog && isReset )
			{
				// wwwの情報を全部リセット
				AssetBundleManager.Instance.resetRequestQueue();

				// 全アセットバンドルのアンロード
				AssetBundleManager.Instance.loadedAssetBundleUnload();

				// 読み込んだかどうかの情報をリセット
				AssetBundleManager.Instance.IsLoadedLog = false;
			}

			if(isAdditiveClear)
			{
				MBEDebug.LogWarning(" isAdditiveClear ");
				//シーンをキャッシュしない.
				AssetBundleManager.Instance.resetRequestQueue();
				SoundManager.Instance.stopAudioCleanup();
				AssetBundleManager.Instance.UnloadAll();
				//メモリ開放.
				Resources.UnloadUnusedAssets();
				//Resourcesで呼び出したsceneはDestroyしないでCacheが増えすぎてメモリ不足。
				if(oldScene != null && oldScene.gameObject != null)
				{
					Destroy(oldScene.gameObject);
				}

				//startしたらcurrentSceneを上書きされてしまうため、一度destroy&addsceneMap
				foreach(var kvp in sceneMap)
				{
					// The target is kept so a cached copy can be reactivated below rather than
					// reloaded.
					if(kvp.Key != nextSceneName && kvp.Value != null)
					{
						MBEDebug.LogWarning(" isAdditiveClear Scene Destroy : " + kvp.Key);
						Destroy(kvp.Value.gameObject);
						deleteSceneList.Add(kvp.Key);
					}
				}
				foreach(var dstr in deleteSceneList)
				{
					sceneMap.Remove(dstr);
				}
				deleteSceneList.Clear();


				currentScene = null;
				if(sceneMap.ContainsKey(nextSceneName))
				{
					currentScene = sceneMap[nextSceneName];
					if(uiRoot != null)
					{
						currentScene.transform.parent = uiRoot;
						currentScene.transform.localScale = Vector3.one;
					}
					currentScene.gameObject.SetActive(true);
					// Marks that a cached scene was reused through ResetScene rather than a fresh
					// load.
					isCallResetScene = true;
					MBEDebug.LogWarning(" currentScene.ResetScene ");
					yield return StartCoroutine(currentScene.ResetScene());
				}
				else
				{
					//次で指定されたシーンを読み込む.
					AsyncOperation async = Application.LoadLevelAdditiveAsync(nextSceneName);
					//終了を待つ.
					yield return async;
				}
			}
			else if(isClear || currentScene == null)
			{
				MBEDebug.LogWarning(" isClear ");
				//キャッシュされたシーンも破棄.
				if(currentScene != null && currentScene.gameObject != null)
				{
					Destroy(currentScene.gameObject);
				}
				foreach(var kvp in sceneMap)
				{
					MBEDebug.LogWarning(" isClear Scene Destroy : " + kvp.Key);
					if(kvp.Value != null)
					{
						Destroy(kvp.Value.gameObject);
					}
				}
				sceneMap.Clear();


				//Additiveで呼び出されたシーンのメモリ破棄.
				foreach(var kvp in addSceneMap)
				{
					if(kvp.Value != null)
					{
						MBEDebug.LogWarning("AdditiveScene Destroy : " + kvp.Key);
						Destroy(kvp.Value.m_scene.gameObject);
					}
				}
				addSceneMap.Clear();

				currentScene = null;
				//子のシーンを除去する.
				transform.DetachChildren();
				AssetBundleManager.Instance.resetRequestQueue();
				//サウンドが乗ってるオブジェクトを除去する.
				SoundManager.Instance.stopAudioCleanup();
				AssetBundleManager.Instance.UnloadAll();
				//リソースの破棄.
				Resources.UnloadUnusedAssets();
				//次で指定されたシーンを読み込む.
				AsyncOperation async = Application.LoadLevelAsync(nextSceneName);
				//終了を待つ.
				yield return async;
			}
			else
			{
				MBEDebug.LogWarning(" cache ");
				//シーンをキャッシュする場合
				if(isDestroy)
				{
					MBEDebug.LogWarning(" isDestroy ");
					sceneMap.Remove(prevSceneName);
					//親子付を解除.
					currentScene.transform.parent = null;
					//インスタンスをここで破壊しないと
					//リソースの破棄実行時にインスタンスが使用されたと
					//勘違いする模様.
					Destroy(currentScene.gameObject);
					yield return null;
				}
				else
				{
					// Hidden and moved under this persistent manager so the scene survives and can
					// be reactivated later from sceneMap.
					currentScene.gameObject.SetActive(false);
					currentScene.transform.parent = this.transform;
				}
				AssetBundleManager.Instance.resetRequestQueue();
				//サウンドが乗ってるオブジェクトを除去する.
				SoundManager.Instance.stopAudioCleanup();
				AssetBundleManager.Instance.UnloadAll();
				Resources.UnloadUnusedAssets();
				currentScene = null;
				if(sceneMap.ContainsKey(nextSceneName))
				{
					currentScene = sceneMap[nextSceneName];
					if(uiRoot != null)
					{
						currentScene.transform.parent = uiRoot;
						currentScene.transform.localScale = Vector3.one;
					}
					currentScene.gameObject.SetActive(true);
					isCallResetScene = true;
					yield return StartCoroutine(currentScene.ResetScene());
				}
				else
				{
					//次で指定されたシーンを読み込む.
					AsyncOperation async = Application.LoadLevelAdditiveAsync(nextSceneName);
					//終了を待つ.
					yield return async;
				}
			}
			
			// Null here only after a fresh load: the new scene is found by a GameObject named like
			// the scene and cached in sceneMap.
			if(currentScene == null)
			{
				//次で指定されたシーンのインスタンスを取得する.
				MBEDebug.LogWarning("load scene Find : " + nextSceneName);
				GameObject findObject = GameObject.Find(nextSceneName);
				if(findObject != null)
				{
					var findScene = findObject.GetComponent<Scene>();
                    if (findScene != null)
                    {
                        currentScene = findScene;
                        sceneMap.Add(nextSceneName, findScene);

                        // The first loaded scene supplies the UI root; later scenes bring their
                        // own root, which moveNGUIRoot replaces.
                        if (uiRoot == null)
                        {
                            //ルートのNGUIを取得する.
                            uiRoot = currentScene.gameObject.transform.parent;
                        }
                        else
                        {
                            //NGUIのルートを置き換える.
                            yield return StartCoroutine(moveNGUIRoot(currentScene.gameObject));
                        }

                        MBEDebug.LogWarning("Activation");
                        currentScene.Activation();
                    }
				}
			}
			
			currentScene.NotifyChanged();
			
			if(hfscene != null)
			{
				hfscene.setFooterButtonEnable(true);
			}
		}
		MBEDebug.LogWarning("ChangeScene end");
		// Cleared only after the whole transition, so Update will not restart it.
		nextSceneName = string.Empty;
		isLoading = false;

		// A pending error destination becomes the next full-clear change; otherwise the new scene
		// checks server status.
		if(errorNextScene != string.Empty)
		{
			MBEDebug.LogWarning("change error: " + errorNextScene);
			nextSceneName = errorNextScene;
			isReset = true;
			isClear = true;
			isDestroy = false;
			isAdditiveClear = false;
			errorNextScene = string.Empty;
		}
		else
		{
			StartCoroutine(currentScene.NotifyCheckServerStatus());
		}
	}
	
	//---------------------------------------.
	private IEnumerator DestroyScene(string sceneName)
	{
		if(sceneMap.ContainsKey(sceneName) == false)
		{
			MBEDebug.LogWarning("DestoryScene： not additve");
			yield break;
		}

		Scene targetScene = sceneMap[sceneName];
		if(currentScene == targetScene)
		{
			MBEDebug.LogWarning("DestoryScene：target is current scene");
			yield break;
		}

		yield return StartCoroutine(targetScene.EndScene());

		sceneMap.Remove(sceneName);
		//親子付を解除.
		targetScene.transform.parent = null;
		//インスタンスをここで破壊しないと
		//リソースの破棄実行時にインスタンスが使用されたと
		//勘違いする模様.
		Destroy(targetScene.gameObject);
		yield return null;
	}

	/// <summary>
	/// Same teardown as DestroyScene but for additive scenes, which DestroyAdditiveScene starts.
	/// </summary>
	private IEnumerator DestroySceneByAdditive(string sceneName)
	{
		if(addSceneMap.ContainsKey(sceneName) == false)
		{
			MBEDebug.LogWarning("DestoryScene： not additve");
			yield break;
		}

		var sceneMapData = addSceneMap[sceneName];
		Scene targetScene = sceneMapData.m_scene;

		if(currentScene == targetScene)
		{
			MBEDebug.LogWarning("DestoryScene：target is current scene");
			yield break;
		}

		yield return StartCoroutine(targetScene.EndScene());

		addSceneMap.Remove(sceneName);
		//親子付を解除.
		targetScene.transform.parent = null;
		//インスタンスをここで破壊しないと
		//リソースの破棄実行時にインスタンスが使用されたと
		//勘違いする模様.
		Destroy(targetScene.gameObject);
		yield break;
	}

	//---------------------------------------.
	public IEnumerator closeAnimationScene(string sceneName)
	{
		Scene tmpScene = null;
		// sceneMap is checked before addSceneMap; an unknown name just waits one frame.
		if(sceneMap.ContainsKey(sceneName))
		{
			tmpScene = sceneMap[sceneName];
		}
		else if(addSceneMap.ContainsKey(sceneName))
		{
			tmpScene = addSceneMap[sceneName].m_scene;
		}
		if(tmpScene != null)
		{
			yield return StartCoroutine(tmpScene.closeAnimation());
		}
		yield return null;
	}

	public void removeScene(string sceneName)
	{
		// Destroys immediately without EndScene, and never the current scene.
		if(addSceneMap.ContainsKey(sceneName))
		{
			if(currentScene != addSceneMap[sceneName].m_scene)
			{
				Destroy(addSceneMap[sceneName].m_scene.gameObject);
				addSceneMap.Remove(sceneName);
			}
		}
	}

	public IEnumerator hiddenScene(string sceneName)
	{
		//シーンを非表示にし
		//親子付を解除して
		//addシーンキューに登録.
		if(addSceneMap.ContainsKey(sceneName))
		{
			MBEDebug.LogWarning("hiddenScene : " + sceneName);
			var tmpScene = addSceneMap[sceneName].m_scene;
			// Uses the manager's last isReset for EndScene. The scene stays in addSceneMap, so
			// activeScene or moveAdditiveScene can show it again.
			tmpScene.IsReset = isReset;
			yield return StartCoroutine(tmpScene.EndScene());

			//シーンを非表示にする.
			tmpScene.gameObject.SetActive(false);
			tmpScene.transform.parent = this.transform;
		}
	}

	public IEnumerator activeScene(string sceneName)
	{
		if(addSceneMap.ContainsKey(sceneName))
		{
			var findScene = addSceneMap[sceneName].m_scene;

			//親子付を設定.
			if(uiRoot != null)
			{
				findScene.transform.parent = uiRoot;
				findScene.transform.localScale = Vector3.one;
			}
			
			findScene.gameObject.SetActive(true);

			// Waits for ResetScene, whereas moveAdditiveScene starts it without waiting and only
			// when isReset is set.
			yield return StartCoroutine(findScene.ResetScene());
		}
	}

	public void moveAdditiveScene(string sceneName,bool isReset = false)
	{
		if(addSceneMap.ContainsKey(sceneName))
		{
			MBEDebug.LogWarning("moveAdditiveScene : " + sceneName);
			var findScene = addSceneMap[sceneName].m_scene;

			//親子付を設定.
			if(uiRoot != null)
			{
				findScene.transform.parent = uiRoot;
				findScene.transform.localScale = Vector3.one;
			}
			
			findScene.gameObject.SetActive(true);

			if(isReset)
			{
				StartCoroutine(findScene.ResetScene());
			}
		}
	}

	//---------------------------------------.
	private IEnumerator AddScene()
	{
		// Handles one queued name per run; Update starts another run for the next name.
		isLoading = true;
		string sceneName = addSceneQueue.Dequeue();
		//バックグランドやヘッダーフッターが呼ばれた場合の挙動テスト.
		MBEDebug.LogWarning( " AddScene " + sceneName );
		GameObject findObject = null;
		if(addSceneMap.ContainsKey(sceneName) == false)
		{
			//	次で指定されたシーンを読み込む.
			AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
			//	終了を待つ.
			yield return async;
			findObject = GameObject.Find(sceneName);
		}
		else
		{
			findObject = addSceneMap[sceneName].m_scene.gameObject;
		}

		if(findObject != null)
		{
			var findScene = findObject.GetComponent<Scene>();
			if(findScene != null)
			{
				// A duplicate queued name reaches here already registered, so it is only logged
				// and not activated twice.
				if(addSceneMap.ContainsKey(sceneName))
				{
					MBEDebug.Log(sceneName + " is created");
				}
				else
				{
					addSceneMap.Add(sceneName, new SceneMapData(findScene, SceneMapData.ADDITIVE_TYPE.DEFAULT) );
					
					if(uiRoot != null)
					{
						//NGUIのルートを置き換える.
						yield return StartCoroutine(moveNGUIRoot(findScene.gameObject));
					}
					
					findScene.Activation();
				}
			}
			else
			{
				MBEDebug.Log("Scene is null: " + sceneName);
			}
		}

		// Fires whenever the header/footer name is processed, including when it already existed.
		if(sceneName == HEADERANDFOOTER_SCENE_NAME && onCreateHeaderAndFooterFunc != null )
		{
			//作成済みの場合登録関数を呼ぶ
			onCreateHeaderAndFooterFunc();
		}

		// Cleared before checking for an error scene, so Update can start that change next frame.
		isLoading = false;
		if(errorNextScene != string.Empty)
		{
			MBEDebug.LogWarning("add error: " + errorNextScene);
			nextSceneName = errorNextScene;
			isReset = true;
			isClear = true;
			isDestroy = false;
			isAdditiveClear = false;
			errorNextScene = string.Empty;
		}
	}

	/// <summary>
	/// Main scenes win over additive ones with the same name; returns null when neither map has it.
	/// </summary>
	public Scene getScene(string sceneName)
	{
		Scene tmpScene = null;

		if(sceneMap.ContainsKey(sceneName))
		{
			tmpScene = sceneMap[sceneName];
		}
		else if(addSceneMap.ContainsKey(sceneName))
		{
			tmpScene = addSceneMap[sceneName].m_scene;
		}
		return tmpScene;
	}
	
	private IEnumerator moveNGUIRoot(GameObject findScene)
	{
		// A loaded scene arrives under its own UI root. Anchors pointing at that root are
		// retargeted to the shared uiRoot before the duplicate root is destroyed.
		Transform duplication = findScene.transform.root;
		UIRect[] rects = findScene.GetComponentsInChildren<UIRect>(true);
		foreach (UIRect r in rects)
		{
			if(r.leftAnchor.target == duplication)
			{
				r.leftAnchor.target = uiRoot;
			}
			if(r.rightAnchor.target == duplication)
			{
				r.rightAnchor.target = uiRoot;
			}
			if(r.bottomAnchor.target == duplication)
			{
				r.bottomAnchor.target = uiRoot;
			}
			if(r.topAnchor.target == duplication)
			{
				r.topAnchor.target = uiRoot;
			}
			r.ResetAnchors();
		}
		//NGUIのルートを置き換える.
		findScene.transform.parent = uiRoot;
		findScene.transform.localScale = Vector3.one;
		Destroy(duplication.gameObject);
		yield return null;
	}

	/// <summary>
	/// Allows the next multiLoad call marked pre to be sent.
	/// </summary>
	public void enablePraLoad( bool isEnable = true )
	{
		isPreload = isEnable;
	}

	/// <summary>
	/// Requests run as coroutines on this persistent manager, so destroying the calling scene's
	/// objects does not stop them.
	/// </summary>
	public void LoadGameUserStatus(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getGameUserStatus(isReset));
	}


	public void LoadActiveUserList(bool isReset, UInt64 questId , UInt64 stageId)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getActiveUser(isReset, questId, stageId));
	}

	public void LoadDeckList(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getDeckDataList(isReset));
	}
	
	public void LoadCardInventory(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getCardInventorySlots(isReset));
	}

	public void escapeQuest(string enckey)
	{
		StartCoroutine(VoltAPI.getInstance.escapeQuest( enckey ));
	}
	
	public void LoadSupportList()
	{
		StartCoroutine(GameDataCache.getCacheConnector.getSupportList());
	}

    public void LoadLogin()
	{
		StartCoroutine(VoltAPI.getInstance.login());
	}

    public IEnumerator CreateQuestResult()
    {
        // Callers can yield on this to wait for the request, unlike the fire-and-forget wrappers.
        yield return StartCoroutine(VoltAPI.getInstance.sendRunQuest());
    }

    public void UpdateQuestResult(string resultType, string keyCode, string retry, string turnCount, string maxCombo, string mvpIndex, StageData stageRes)
	{
        StartCoroutine(VoltAPI.getInstance.sendQuestResult(resultType, keyCode, retry, turnCount, maxCombo, mvpIndex, stageRes));
	}

	/// <summary>
	/// まとめてサーバー側に情報の取得をリクエストする.
	/// </summary>
	/// <param name="callApiFlag">Call API frag.</param>
	/// <param name="resetCallApi">pdataリセットを行うフラグ</param>
	public void multiLoad(ulong callApiFlag = 0, ulong resetCallApi = 0, P_GET[] plist = null, bool pre = false, bool checkAccessId = true, string errorChangeScene = "", bool isErrorPop = true )
	{
		// A request marked pre goes out only after enablePraLoad. With checkAccessId set, nothing
		// is sent until an access id exists, and a skipped request leaves isPreload unchanged.
		if(!pre  || isPreload)
		{
			if(!checkAccessId || (checkAccessId && Account.Instance.AccessId != string.Empty))
			{
				StartCoroutine(VoltAPI.getInstance.multiLoad(callApiFlag, resetCallApi, plist, errorChangeScene, isErrorPop));
				isPreload = false;
			}
		}
	}

	public void LoadGachaList(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getGachaShopList(isReset));
	}

	public void LoadPictureBook(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getPictureBook(isReset));
	}

	public void LoadShopList(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getShopList(isReset));
	}

	public void LoadInviteData(bool isReset = true)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getInviteData(isReset));
	}

	public void LoadEvolutionMaterialList(bool isReset = true)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getEvolutionMaterialList(isReset));
	}

	public void LoadFriendList(bool isReset = true)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getFriendList(isReset));
	}
	
	public void SendFriendSearch(string friendCode)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveFriendSearch(friendCode));
	}

	public void SendInviteCode(string inviteCode)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveInviteCode(inviteCode));
	}
	
	public void LoadCardStoryList(bool isReset = true)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getCardStorydList(isReset));
	}
	
	public void SendRemoveFriend(string target)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveRemoveFriend(target));
	}
	
	public void SendUpdateFriendFavorite(string target,string flag)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveUpdateFriendFavorite(target,flag));
	}

	public void LoadMailList(bool isReset = true)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getMailList(isReset));
	}

	public void SaveRecieveMessage(string msgId)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveRecieveMessage(msgId));
	}

	public void SaveRecieveMessageAll(string ids)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveRecieveMessageAll(ids));
	}

	public void SaveDeleteMessage(string msgId)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveDeleteMessage(msgId));
	}

	public void SaveDeleteMessageAll()
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveDeleteMessageAll());
	}

	public void SaveFriendPermit(string target)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveFriendPermit(target));
	}
	
	public void SaveFriendReject(string target)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveFriendReject(target));
	}
	
	public void SaveUpdateUserName(string displayName)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveUpdateUserName(displayName));
	}
	
	/// <summary>
	/// p_res defaults to null and is passed through unchanged.
	/// </summary>
	public void SaveCreateInitializeCharacter(string displayName, string inviteCode,CreateCharacterData p_res = null)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveCreateCharacter(displayName, inviteCode, p_res));
	}

	public void SaveCompositionPowerUp(string baseSlotId, string subSlotIdStr)
	{
		StartCoroutine(GameDataCache.getCacheConnector.saveCompositionPowerUp(baseSlotId, subSlotIdStr));
	}

	public void GetMainStoryProgress(bool isReset)
	{
		StartCoroutine(GameDataCache.getCacheConnector.getMainStoryList(isReset));
	}
	public void UpdateMainStoryProgress(string storyId,string status)
	{
		StartCoroutine(GameDataCache.getCacheConnector.updateMainStoryProgress(storyId,status));
	}

	/// <summary>
	/// The message and deck list are passed through unchanged.
	/// </summary>
	public void UpdateDeck(string message ,List<DeckEditData.DeckDeta> dlist)
	{
		MBEDebug.Log("UpdateDeck");
		StartCoroutine(VoltAPI.getInstance.sendDeckEdit(message, dlist));
	}

	public void LoadPointEventList(bool isReset = true)
	{
		StartCoroutine(VoltAPI.getInstance.getPointEventList(isReset));
	}

	public void LoadPointEventRewardList(bool isReset = true,int eventId = 0)
	{
		// The numeric ids are sent as strings, so the default eventId 0 is sent as "0".
		StartCoroutine(VoltAPI.getInstance.getPointEventRewardList(isReset,              eventId.ToString()));
	}

	public void LoadPointEventRankingList(bool isReset = true,int eventId = 0, int offset = 0)
	{
		// offset is converted to a string the same way, with a default of "0".
		StartCoroutine(VoltAPI.getInstance.getPointEventRankingList(isReset,              eventId.ToString(), offset.ToString()));
	}
	
	public void LoadPointEventRankingTopList(bool isReset = true,int eventId = 0, int offset = 0)
	{
		StartCoroutine(VoltAPI.getInstance.getPointEventRankingTopList(isReset,              eventId.ToString(), offset.ToString()));
	}
	
	public void LoadPointEventRankingFriendList(bool isReset = true,int eventId = 0)
	{
		StartCoroutine(VoltAPI.getInstance.getPointEventRankingFriendList(isReset,              eventId.ToString()));
	}
}
