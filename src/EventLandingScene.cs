/*
 * Drives the event landing screen. LoadCoroutine fetches the event list and picks one event. For a
 * point event it loads the atlases, background, labels and opening tween; a material-type event
 * (event_type equal to MaterialEventType) is handed to materialEventLanding instead. The page
 * buttons move between the top, point reward and ranking panels. Each move first plays
 * CloseMoveAnimation for the current phase, then sets the new phase, refreshes the title sprite
 * and data, and plays OpenMoveAnimation. Reward and ranking rows are filled on demand by
 * PageManager DataSetter callbacks that read the shared rewardList and rankingList fields. Ranking
 * rewards, event detail, the quest and home are reached by switching to another additive scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// イベント遷移フェーズ
public  class EventLandingScene : Scene {

	/// <summary>
	/// Which panel is showing. CurrentPhase selects the title sprite, the tween group for the open
	/// and close animations, and what the back button does.
	/// </summary>
	public enum LANDING_PHASE {
		LP_NONE = -1,  // 未定義
		LP_TOP,            // イベントトップ
		LP_RANKING,        // ランキング
		LP_RANKING_REWARD, // ランキング報酬一覧
		LP_POINT_REWARD,   // ポイント報酬一覧
		LP_DETAIL,         // イベント詳細
	};

	/// <summary>
	/// Which ranking tab is active. loadRankingList and LoadRankingFeedPage branch on it, and the
	/// tab buttons reload only when the value changes.
	/// </summary>
	public enum RANKING_PHASE {
		LP_NONE = -1,    // 未定義
		RANKING_TOP,     // トップランキング
		RANKING_SELF,    // 自分ランキング
		RANKING_FRIEND,  // フレンドランキング
	};

	// イベント内容情報
	internal const int MaterialEventType = 2;
	
	/// <summary>
	/// Sprite names in titleImg's atlas chosen by changeTitleImg. A phase without its own entry
	/// falls back to the area title.
	/// </summary>
	private const string TITLE_IMG_EVENT_AREA          = "title_areaselect_Ev";
	private const string TITLE_IMG_EVENT_POINT_REWARD  = "title_pointreward";
	private const string TITLE_IMG_EVENT_RANKING       = "title_ranking";
	private const string TITLE_IMG_EVENT_RANKING_REWARD ="title_rankingreward";
	/// <summary>
	/// Tween group names passed to MultiTweenerController.GetTweener. MOVER_NAME_ALL is also the
	/// default when Play or waitTween receive an empty name.
	/// </summary>
	private const string MOVER_NAME_ALL = "randing_all";
	private const string MOVER_NAME_TITLE = "randing_title";
	private const string MOVER_NAME_REWARD = "e_reward_all";
	private const string MOVER_NAME_RANKING = "e_ranking_all";

	private const string ITEM_ATLAS_PATH     = "Item/ItemAtlas.ast";
	private const string ITEM_ATLAS_FILENAME = "ItemAtlas";
	
	/// <summary>
	/// The event atlas path is prefix + landing_atlas_name + suffix. The same suffix is reused for
	/// background bundles under BG/.
	/// </summary>
	private const string LANDING_ATLAS_PATH_PREFIX   = "PointEvent/";
	private const string LANDING_ATLAS_PATH_SUFFIX   = ".ast";
	private const string LANDING_ATLAS_FILENAME      = "pointeventAtlas";
	
	private const string WEBVIEW_BLANK_FILENAME  = "point_event_blank";
	
	/// <summary>
	/// Page steps for the ranking feed buttons. LoadRankingFeedPage multiplies each step by
	/// totalAmount, so 1 moves one page and 10 moves ten pages.
	/// </summary>
	private const int LIST_NEXT_ONE = 1;
	private const int LIST_NEXT_MUL = 10;
	
	private VoltConnect	connector;
	
	// ページ遷移用変数
	private LANDING_PHASE currentPhase;
	private LANDING_PHASE nextPhase;
	private RANKING_PHASE rankingPhase;
	
	// アトラス保存用変数
	[SerializeField]
	private UIAtlas itemAtlas;
	[SerializeField]
	private UIAtlas landingAtlas;

	[SerializeField]
	private GameObject questButton;
	
	[SerializeField]
	private GameObject resultText;
	
	// バナー保存用変数
	[SerializeField]
	private UITexture backGroundImg;

	public delegate void backButtonFunction();
	/// <summary>
	/// Backing field for backFunc; changeTopCommon sets it to null.
	/// </summary>
	private backButtonFunction bfunc;

	public backButtonFunction backFunc {
		get { return this.bfunc; }
		set { this.bfunc = value; }
	}
	
	private bool isChangeAnimation;
	
	[SerializeField]
	private TextureLoader topTexture;    // トップ画面画像
	[SerializeField]
	private UISprite titleImg;           // タイトル画像
	
	// イベント内容情報	
	private PointEvent eventData = null;
	/// <summary>
	/// Shared between the loaders and the DataSetter callbacks, which index into these lists by row
	/// position. A list must therefore be filled before its PageManager.Initialize runs.
	/// </summary>
	private List<PointEventRewardData> rewardList = null;
	private List<PointEventRankData> rankingList = null;
	/// <summary>
	/// rankingPage is reset to -1 on each ranking load, then lowered to the smallest offset seen as
	/// rows are drawn. totalAmount is the largest page size received so far and never shrinks.
	/// </summary>
	private int rankingPage = 0;
	private int totalAmount = 0;

	public LANDING_PHASE CurrentPhase {
		get { return currentPhase; }
		set { currentPhase = value; }
	}
	public LANDING_PHASE NextPhase {
		get { return nextPhase; }
		set { nextPhase = value; }
	}
	public RANKING_PHASE RankingPhase {
		get { return rankingPhase; }
		set { rankingPhase = value; }
	}

	// テクスチャのロード完了時に実行されるパターンを汎用化
	[SerializeField]
	private List<UISprite> spriteList;
	/// <summary>
	/// Paired by index with spriteList. SetEventSpriteAtlas gives the i-th sprite the i-th name, so
	/// this list needs at least as many entries as spriteList.
	/// </summary>
	[SerializeField]
	private List<string> spriteName;
	
	// カテゴリセット
	[SerializeField]
	private PageManager		rewardPageManager;
	[SerializeField]
	private GameObject rewardPrefab;
	[SerializeField]
	private UIScrollBar rewardScrollbar;
	[SerializeField]
	private PageManager	rankingPageManager;
	[SerializeField]
	private GameObject rankPrefab;
	[SerializeField]
	private UIScrollView rankingScrollView;

	[SerializeField]
	private UILabel pointLabel;
	[SerializeField]
	private UILabel rankLabel;
	[SerializeField]
	private UILabel spotRankLabel;
	[SerializeField]
	private UILabel ranking_pointLabel;
	[SerializeField]
	private UILabel ranking_rankLabel;

	// WebView関連
	[SerializeField]
	private GameObject WebViewPanal;
	[SerializeField]
	private UIWebViewWidget WebView;
	
	public PopupSimple popupWindow;
	
	[SerializeField]
	private MaterialEventLanding materialEventLanding;

	/**
	 * Sceneから呼ばれる初期化メソッド.
	 */
	protected sealed override void Initialize(){
		isWaitSubSceneLoad = true;
		
		isChangeAnimation = false;
		// clearWindow only sets the title sprite, using the phase current at this point.
		clearWindow();

		// Created once here; afterwards the ranking loaders only clear and refill it.
		rankingList = new List<PointEventRankData>();

		SceneManager.Instance.SetAdditiveScene("headerandfooter");

		// Each PageManager calls its DataSetter with a row object and that row's index whenever a
		// row needs data.
		if (rewardPageManager != null) {
			rewardPageManager.DataSetter = pointRewardDataSetter;
		}
		if (rankingPageManager != null) {
			rankingPageManager.DataSetter = pointRankingDataSetter;
		}

		WebViewPanal.SetActive(false);

		// materialEventLanding receives a reference back to this scene before any loading starts.
		materialEventLanding.initialize(this);
	}

	// メッセージ画像の置き換え処理
	private void SetEventSpriteAtlas() {
		// With no event atlas, the sprites keep their current atlas and names.
		if (landingAtlas == null) {
			return;
		}
		if (spriteList.Count > 0) {
			int tmp = 0;
			foreach(UISprite _spr in spriteList) {
				_spr.atlas = this.landingAtlas;
				_spr.spriteName = spriteName[tmp];
				tmp ++;
			}

		}
	}

	// 背景画像の置き換え
	private IEnumerator SetBackGroundImarge(string resource){
		if( this.backGroundImg == null) {
			yield break;
		}
		
		// Example: resource "ev01" loads "BG/ev01.ast". If the asset is not a Texture2D, the cast
		// gives null and that null is assigned.
		string filePath = "BG/" + resource + LANDING_ATLAS_PATH_SUFFIX;
		yield return StartCoroutine(
			AssetBundleManager.Instance.LoadSingle( filePath, typeof(Texture2D), true ) 
		);
		Texture2D tex = AssetBundleManager.Instance.GetMainAsset( filePath, typeof(Texture2D) ) as Texture2D;
		this.backGroundImg.mainTexture = tex;
	}
	
	// ラベルのセット
	private void SetRankLabel(int rank) {
		// A rank of zero means no rank, so both labels show "- 位"; otherwise 12 shows "12 位". Each
		// label is optional.
		if (rank != 0) {
			if (rankLabel != null) {
				this.rankLabel.text = string.Empty + rank.ToString() + " 位";
			}
			if (ranking_rankLabel != null) {
				this.ranking_rankLabel.text = string.Empty + rank.ToString() + " 位";
			}
		}
		else {
			if (rankLabel != null) {
				this.rankLabel.text = "- 位";
			}
			if (ranking_rankLabel != null) {
				this.ranking_rankLabel.text = "- 位";
			}
		}
	}
	/// <summary>
	/// Same zero rule as SetRankLabel, applied to the spot rank label only.
	/// </summary>
	private void SetSpotRankLabel(int spot) {
		if (spot != 0) {
			if (spotRankLabel != null) {
				this.spotRankLabel.text = string.Empty + spot.ToString() + " 位";
			}
		}
		else {
			if (spotRankLabel != null) {
				this.spotRankLabel.text = "- 位";
			}
		}
	}
	/// <summary>
	/// Writes the ranking panel's point label. Zero shows "- pt", and 340 shows "340 pt".
	/// </summary>
	private void SetPointLabel(int point) {
		if (point != 0) {
			if (ranking_pointLabel != null) {
				this.ranking_pointLabel.text = string.Empty + point.ToString() + " pt";
			}
		}
		else {
			if (ranking_pointLabel != null) {
				this.ranking_pointLabel.text = "- pt";
			}
		}
	}
	/// <summary>
	/// Writes the top panel's pointLabel from player_point_rt, using the same zero rule.
	/// </summary>
	private void SetRtPointLabel(int point) {
		if (point != 0) {
			if (pointLabel != null) {
				this.pointLabel.text = string.Empty + point.ToString() + " pt";
			}
		}
		else {
			if (pointLabel != null) {
				this.pointLabel.text = "- pt";
			}
		}
	}

	// タイトル画像の置き換え
	private void clearWindow() {
		changeTitleImg();
		}

		/// <summary>
		/// LP_TOP, LP_DETAIL and LP_NONE all fall through to the area title. MakePixelPerfect
		/// resizes the sprite to the native size of the newly chosen name.
		/// </summary>
		private void changeTitleImg() {
		string tmp = TITLE_IMG_EVENT_AREA;
		if (this.CurrentPhase == LANDING_PHASE.LP_RANKING)
		{
			tmp = TITLE_IMG_EVENT_RANKING;
		}
		else if (this.CurrentPhase == LANDING_PHASE.LP_RANKING_REWARD)
		{
			tmp = TITLE_IMG_EVENT_RANKING_REWARD;
		}
		else if (this.CurrentPhase == LANDING_PHASE.LP_POINT_REWARD)
		{
			tmp = TITLE_IMG_EVENT_POINT_REWARD;
		}

			titleImg.spriteName = tmp;
			titleImg.MakePixelPerfect();
		}

	// クエストボタン有効/無効切り替え
	private void CheckQuestButtonEnable() {
		// The button is disabled only when an event is loaded and its event_quest_id is 0. With no
		// event data, the else branch enables it.
		if (eventData != null && eventData.event_quest_id == 0 && questButton != null)
		{
			Collider _collider = questButton.gameObject.GetComponent<Collider>();
			_collider.enabled = false;
			UIButton _button = questButton.gameObject.GetComponent<UIButton>();
			_button.SetState(UIButtonColor.State.Disabled, false);
		}
		else
		{
			Collider _collider = questButton.gameObject.GetComponent<Collider>();
			_collider.enabled = true;
			UIButton _button = questButton.gameObject.GetComponent<UIButton>();
			_button.SetState(UIButtonColor.State.Normal, false);
		}
	}
	// 結果表示切り替え
	private void CheckResultText(int status)
	{
		if (resultText != null)
		{
			// Only ranking status 3 shows the result text; every other status hides it.
			if (status == 3)
			{
				resultText.SetActive(true);
			}
			else
			{
				resultText.SetActive(false);
			}
		}
	}
	// ランキング集計中かチェック true:集計中
	private bool CheckRankingAgreegate(int status, ulong questid)
	{
		bool agree = false;
		// Status 1 or 2 always counts as aggregating; status 0 counts only when the event has no
		// quest. Example: status 0 with quest 5 gives false, and status 2 with quest 5 gives true.
		if (status == 1 || status == 2 || (status == 0 && questid == 0))
		{
			agree = true;
		}
		return agree;
	}
	// ランキング集計中のポップアップウィンドウ表示
	private void CallRankingAggregatePopupWindow()
	{
		// When the popup closes, it sends CallLandingInitialize to this object, and that returns
		// the scene to the top panel.
		popupWindow.Open("ランキング", "ランキング結果の集計中です...", gameObject, "CallLandingInitialize");
	}
	private void CallLandingInitialize()
	{
		StartCoroutine(LandingInitialize());
	}

	// ScrollBarを初期化
	private void RankingListScrollBarInitialize()
	{
		if (rankingScrollView != null)
		{
			if (rankingScrollView.verticalScrollBar != null)
			{
				// Shows each scroll bar only when the content overflows the view in that
				// direction. It is called after the ranking rows are rebuilt.
				rankingScrollView.verticalScrollBar.alpha = (rankingScrollView.shouldMoveVertically ? 1f : 0f) ;
			}

			if (rankingScrollView.horizontalScrollBar != null)
			{
				rankingScrollView.horizontalScrollBar.alpha = (rankingScrollView.shouldMoveHorizontally ? 1f : 0f) ;
			}
		}
	}


	// ロードコルーチン
	protected override IEnumerator LoadCoroutine(){
		
		eventData = null;
		// 最新イベント1件取得
		SceneManager.Instance.LoadPointEventList(true);
		// Waits until the list request's connector is destroyed, so GameDataCache.PointEvent holds
		// the fresh list before it is read.
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_LIST) );
		foreach (var pair in GameDataCache.PointEvent) {
			// The first entry is taken, then replaced by every later entry whose event_type is
			// below MaterialEventType. The result is the last such entry, or the first entry when
			// none qualifies.
			if (eventData == null || pair.Value.event_type < MaterialEventType) {
				eventData = pair.Value;
			}
		}

		// With no event, the popup leads home and nothing else is loaded.
		if (eventData == null) {
			popupWindow.Open("イベント", "現在開催されているイベントはありません", gameObject, "homeSceneChange");
			yield break;
		}

		if(eventData.event_type == MaterialEventType) {
			SceneManager.Instance.multiLoad( 0x38000000, 0x20000000, null, false, true, string.Empty, true);
		}

		// アトラス読み込み
		string path = string.Empty;
		string fileName = string.Empty;
		GameObject gObj =  null;
		
		// イベント用アトラスがあるなら読み込む
		if (eventData.landing_atlas_name.Length > 0) {
			path = LANDING_ATLAS_PATH_PREFIX + eventData.landing_atlas_name + LANDING_ATLAS_PATH_SUFFIX;
			fileName = eventData.landing_atlas_name;
			yield return StartCoroutine(
				AssetBundleManager.Instance.LoadInvoled(path, fileName, typeof(GameObject))
				);
			gObj = AssetBundleManager.Instance.GetAsset(path, fileName, typeof(GameObject)) as GameObject;
			if (gObj != null) {
				this.landingAtlas = gObj.GetComponent<UIAtlas> ();
			}
			SetEventSpriteAtlas();
		}
		// 背景画像切り替え処理
		StartCoroutine(SetBackGroundImarge(eventData.landing_bg_resource));
		// 結果表示
		CheckResultText(eventData.ranking_status);
		// クエストボタン有効/無効
		CheckQuestButtonEnable();
		
		// WebView関連
		WebView.setUIRoot(GameObject.Find("UI Root"));
		UIWidget _uiWidget = WebView.GetComponent<UIWidget>();
		WebView.webViewSize.x = _uiWidget.width ;
		WebView.webViewSize.y = _uiWidget.height ;

		Scene.fButtonEnable = true;
		// Point events set their labels and item atlas here and play the main tween. Material
		// events leave both loading and tweening to materialEventLanding.
		if (eventData.event_type != MaterialEventType) {
			// ポイントマット
			if (eventData != null && this.topTexture != null) { 
				// Also not awaited; the banner path is "bn/" plus event_page_top_resource.
				StartCoroutine( this.topTexture.WWWPNGTexture( "bn/" + eventData.event_page_top_resource, false ));
			}
			
			isWaitSubSceneLoad = true;
			SetRankLabel(eventData.player_rank); // プレイヤー順位表示
			SetPointLabel(eventData.player_point); // プレイヤーポイント表示
			SetSpotRankLabel(eventData.spot_rank); // スポット順位表示
			SetRtPointLabel(eventData.player_point_rt);   // RTポイント表示
			
			// pointRewardDataSetter passes itemAtlas to each RewardItem, so this atlas must be
			// loaded before any reward rows are drawn.
			path = ITEM_ATLAS_PATH;
			fileName = ITEM_ATLAS_FILENAME;
			yield return StartCoroutine(
				AssetBundleManager.Instance.LoadInvoled(path, fileName, typeof(GameObject))
				);
			gObj = AssetBundleManager.Instance.GetAsset(path, fileName, typeof(GameObject)) as GameObject;
			if (gObj != null) {
				this.itemAtlas = gObj.GetComponent<UIAtlas> ();
			}
			
			Play(true);
			
			yield return StartCoroutine(waitTween());
		}
		else {
			//マテポの設定
			yield return StartCoroutine(this.materialEventLanding.load(landingAtlas, eventData));

			this.materialEventLanding.playTween(true);
			yield return StartCoroutine(this.materialEventLanding.waitTween());
		}
	}
	// 他シーンでのアニメーション用関数
	public void closeShopCancel() {
	}

	// 開くときのアニメーション
	public IEnumerator OpenMoveAnimation(LANDING_PHASE _phase)
	{
		// Ranking and point reward have their own tween groups, ranking reward and detail share
		// the title group, and LP_TOP or LP_NONE use the whole-screen group.
		string obj_name = string.Empty;
		if (_phase == LANDING_PHASE.LP_RANKING)
		{
			obj_name = MOVER_NAME_RANKING;
		}
		else if (_phase == LANDING_PHASE.LP_POINT_REWARD)
		{
			obj_name = MOVER_NAME_REWARD;
		}
		else if (_phase == LANDING_PHASE.LP_RANKING_REWARD || _phase == LANDING_PHASE.LP_DETAIL)
		{
			obj_name = MOVER_NAME_TITLE;
		}
		else
		{
			obj_name = MOVER_NAME_ALL;
		}
		Play(true, obj_name);

		yield return StartCoroutine( waitTween() );
	}
	
	// 閉じるときのアニメーション
	public IEnumerator CloseMoveAnimation(LANDING_PHASE _phase)
	{
		string obj_name = string.Empty;
		if (_phase == LANDING_PHASE.LP_RANKING)
		{
			obj_name = MOVER_NAME_RANKING;
		}
		else if (_phase == LANDING_PHASE.LP_POINT_REWARD)
		{
			obj_name = MOVER_NAME_REWARD;
		}
		else if (_phase == LANDING_PHASE.LP_RANKING_REWARD || _phase == LANDING_PHASE.LP_DETAIL)
		{
			obj_name = MOVER_NAME_TITLE;
		}
		else
		{
			obj_name = MOVER_NAME_ALL;
		}

		// Material events always close through materialEventLanding's tween, regardless of the
		// group chosen above.
		if(this.eventData != null && this.eventData.event_type == MaterialEventType) {
			this.materialEventLanding.playTween(false);

			yield return StartCoroutine( this.materialEventLanding.waitTween() );
		} else {
			Play(false, obj_name);

			yield return StartCoroutine( waitTween( ) );
		}
	}

	// tween再生
	public void Play(bool forward = true, string obj_name = "")
	{
		// An empty name selects the whole-screen group; if no tweener is found, nothing plays.
		if (obj_name == string.Empty)
		{
			obj_name = MOVER_NAME_ALL;
		}
		var tween = MultiTweenerController.GetTweener(this.gameObject, obj_name);
		if (tween != null)
		{
			tween.Play(forward);
		}
	}

	// すべてのtweenが終了するまで待つ処理
	public IEnumerator waitTween( string obj_name = "" ) {
		if (obj_name == string.Empty)
		{
			obj_name = MOVER_NAME_ALL;
		}
		var tween = MultiTweenerController.GetTweener(this.gameObject, obj_name);
		yield return StartCoroutine( tween.WaitTween() );
	}
	
	// 閉じるときのアニメーション
	public sealed override IEnumerator closeAnimation()
		{
			// Reverses the whole-screen tween, regardless of phase or event type.
			Play(false);

			yield return StartCoroutine( waitTween() );
	}

	// シーンの削除時に呼ばれる処理
	protected sealed override IEnumerator EndCoroutine(){
		isChangeAnimation = false;
		isWaitSubSceneLoad = true;
		
		yield return null;
	}
	
	// ネイティブのbackで呼ばれる処理
	public void onPushBackButton(){
		// The reward-list and detail phases first close the web view before returning to the top.
		// From the top panel, back goes home; LP_NONE does nothing.
		switch (this.CurrentPhase)
		{
		case LANDING_PHASE.LP_RANKING:
		case LANDING_PHASE.LP_POINT_REWARD:
			StartCoroutine(LandingInitialize());
			break;
		case LANDING_PHASE.LP_RANKING_REWARD:
		case LANDING_PHASE.LP_DETAIL:
			pushWebViewClose();
			StartCoroutine(LandingInitialize());
			break;
		case LANDING_PHASE.LP_TOP:
			// イベントLANDINGページを閉じて、ホーム画面へ
			StartCoroutine( backSceneChange() );
			break;
		}
	}
	
	// ホーム画面に戻る処理	
	private IEnumerator backSceneChange(){
		// The close tween finishes before the home scene is requested.
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		SceneManager.Instance.SetNextSceneAdditive( "home" , true );
	}

	// UIRoot下に配置された文字列取得Objのコールバック用
	public void homeSceneChange() {
		// Used as a popup callback target, so it switches scenes without any close animation.
		SceneManager.Instance.SetNextSceneAdditive( "home" , true );
	}

	// 共通画面変更処理
	private IEnumerator changeTopCommon() {
		
		// 戻るタッチを殺す
		backFunc = null;
		
		// Plays the title tween backward, swaps the title sprite while it is hidden, then plays
		// the tween forward and sets the footer message.
		var tween = MultiTweenerController.GetTweener(this.gameObject, MOVER_NAME_TITLE);
		if (tween != null)
		{
			tween.Play(false);
		}
		yield return StartCoroutine( tween.WaitTween() );
		
		
		// タイトル画像切替
		changeTitleImg();
		
		if (tween != null)
		{
			tween.Play(true);
		}
		// フッター表示
		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		string[] tmpMessages = { "家電石の購入、体力回復などができます。" };
		hfScene.setNavigateMessage( tmpMessages );
		
		yield return StartCoroutine( tween.WaitTween() );
	}
	
	//今開催中のイベント取得
	public IEnumerator LandingInitialize() {
		
		// The current panel closes before the list is fetched again, so every return to the top
		// shows fresh ranks and points.
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );

		// イベント情報の取得
		eventData = null;
		// 最新イベント1件取得
		SceneManager.Instance.LoadPointEventList(true);
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_LIST) );
		// As in LoadCoroutine, a later event with event_type below MaterialEventType is preferred
		// over the first one.
		foreach (var pair in GameDataCache.PointEvent) {
			if (eventData == null || pair.Value.event_type < MaterialEventType) {
				eventData = pair.Value;
			}
		}
		
		if (eventData == null) {
			popupWindow.Open("イベント", "現在開催されているイベントはありません", gameObject, "homeSceneChange");
			yield break;
		}
		
		// Set before changeTitleImg and OpenMoveAnimation, which both read the phase.
		CurrentPhase = LANDING_PHASE.LP_TOP;
		
		// タイトル画像切り替え
		changeTitleImg();
		// 結果表示
		CheckResultText(eventData.ranking_status);
		// クエストボタン有効/無効
		CheckQuestButtonEnable();
		
		SetRankLabel(eventData.player_rank); // プレイヤー順位表示
		SetPointLabel(eventData.player_point); // プレイヤーポイント表示
		SetSpotRankLabel(eventData.spot_rank); // スポット順位表示
		SetRtPointLabel(eventData.player_point_rt);   // RTポイント表示
		yield return StartCoroutine( OpenMoveAnimation(CurrentPhase) );
	}

	// ポイント報酬受取
	public IEnumerator pointRewardInitialize() {
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		CurrentPhase = LANDING_PHASE.LP_POINT_REWARD;
		
		// タイトル画像切り替え
		changeTitleImg();
		
		SceneManager.Instance.LoadPointEventRewardList(false, (int)eventData.event_id);
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_REWARD_LIST) );
		// データの作成
		rewardList = new List<PointEventRewardData>();
		// 移動位置を確定するための取得
		int sw_pos = 0;
		// sw_pos counts the rewards whose threshold the player's RT points reach. Negative RT
		// points count as 0.
		int rt_point = 0;
		if (eventData.player_point_rt > 0)
		{
			rt_point = eventData.player_point_rt;
		}
		// Example: 250 RT points against thresholds 100, 200 and 300 gives sw_pos 2.
		foreach (var pair in GameDataCache.PointEventReward) {
			rewardList.Add(pair.Value);
			if (rt_point >= pair.Value.event_point_value)
			{
				sw_pos ++;
			}
		}
		
		// The list is complete before Initialize runs, because rows read rewardList through
		// pointRewardDataSetter.
		yield return StartCoroutine(rewardPageManager.Initialize(rewardList.Count, rewardPrefab));
		
		// ポイント報酬移動
		if(sw_pos > 0 && rewardScrollbar != null && rewardList.Count > 0) {
			// Example: sw_pos 2 of 3 rewards gives (2-1)/3, about 0.33, which scrolls toward the
			// last reached reward.
			float tmp = (float)(sw_pos - 1) / (float)rewardList.Count;
			rewardScrollbar.value = tmp;
		}
		
		
		yield return StartCoroutine( OpenMoveAnimation(CurrentPhase) );
	}
	private void pointRewardDataSetter(GameObject obj, int pos) {
		RewardItem item = obj.GetComponent<RewardItem>();
		
		
		// Rows at or past the end of the list are left unset.
		if (item != null && rewardList.Count > pos)
		{
			PointRewardInfo param = new PointRewardInfo();
			
			param.eventId = rewardList[pos].event_id;
			param.point_value = rewardList[pos].event_point_value;
			param.rewardList = rewardList[pos].rewardList;
			int rt_point = 0;
			if (eventData.player_point_rt > 0)
			{
				rt_point = eventData.player_point_rt;
			}
			// Rows whose threshold is reached are marked CLEARED; other rows keep the default
			// PointRewardInfo status.
			if (rt_point >= rewardList[pos].event_point_value)
			{
				param.status = PointRewardInfo.STATUS.CLEARED;
			}
			item.SetData(param, itemAtlas);
		}
	}
	

	// ポイントランキング
	public IEnumerator pointRankingInitialize() {
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		CurrentPhase = LANDING_PHASE.LP_RANKING;
		
		// タイトル画像切り替え
		changeTitleImg();


		yield return StartCoroutine( loadRankingList() );

		yield return StartCoroutine( OpenMoveAnimation(CurrentPhase) );
	}
	private IEnumerator loadRankingList() {

		// ランキングデータ作成
		if (rankingPhase == RANKING_PHASE.RANKING_SELF)
		{
			yield return StartCoroutine(loadRankingSelfList());
			// One row beyond the data is requested, and pointRankingDataSetter fills it with page
			// controls. An empty list requests no rows at all.
			int cnt = rankingList.Count + 1;
			bool popUp = false;
			if (rankingList.Count <= 0)
			{
				cnt = 0;
				popUp = true;
			}
			yield return StartCoroutine(rankingPageManager.Initialize(cnt, rankPrefab));
			RankingListScrollBarInitialize();

			// Only one popup opens, checked in order: not ranked, then a negative cached status
			// (no event, leading home), then aggregating per the freshly fetched status.
			if (popUp)
			{
				popupWindow.Open("ランキング", "ランキング対象外の為、取得できません。");
			}
			else if (GameDataCache.PointEventRankingStatus < 0)
			{
				popupWindow.Open("イベント", "現在開催されているイベントはありません", gameObject, "homeSceneChange");
			}
			else if (CheckRankingAgreegate(GameDataCache.PointEventRankingStatus, eventData.event_quest_id))
			{
				// ランキング集計中のポップアップウィンドウ表示
				CallRankingAggregatePopupWindow();
			}
		}
		else if (rankingPhase == RANKING_PHASE.RANKING_FRIEND)
		{
			yield return StartCoroutine(loadRankingFriendList());
			// Friend rankings get no extra page-control row, since they are loaded whole without
			// an offset.
			yield return StartCoroutine(rankingPageManager.Initialize(rankingList.Count, rankPrefab));
			RankingListScrollBarInitialize();

			if (rankingList.Count <= 0)
			{
				popupWindow.Open("フレンドランキング", "ランキング対象外の為、取得できません。");
			}
			else if (GameDataCache.PointEventRankingStatus < 0)
			{
				popupWindow.Open("イベント", "現在開催されているイベントはありません", gameObject, "homeSceneChange");
			}
			else if (CheckRankingAgreegate(GameDataCache.PointEventRankingStatus, eventData.event_quest_id))
			{
				// ランキング集計中のポップアップウィンドウ表示
				CallRankingAggregatePopupWindow();
			}
		}
		else
		{
			yield return StartCoroutine(loadRankingTopList());
			int cnt = rankingList.Count + 1;
			bool popUp = false;
			if (rankingList.Count <= 0)
			{
				cnt = 0;
				popUp = true;
			}
			yield return StartCoroutine(rankingPageManager.Initialize(cnt, rankPrefab));
			RankingListScrollBarInitialize();

			if (popUp)
			{
				popupWindow.Open("ランキング上位", "ランキング対象外の為、取得できません。");
			}
			else if (GameDataCache.PointEventRankingStatus < 0)
			{
				popupWindow.Open("イベント", "現在開催されているイベントはありません", gameObject, "homeSceneChange");
			}
			else if (CheckRankingAgreegate(GameDataCache.PointEventRankingStatus, eventData.event_quest_id))
			{
				// ランキング集計中のポップアップウィンドウ表示
				CallRankingAggregatePopupWindow();
			}
		}


	}
	
	// パネルを開いたままランキングを読み込む
	private IEnumerator loadRankingTopList(int _pageOffset = 0) {
		// Resetting rankingPage to -1 lets pointRankingDataSetter record the smallest offset of
		// the new page as its rows are drawn.
		rankingList.Clear();
		rankingPage = -1;

		SceneManager.Instance.LoadPointEventRankingTopList(true, (int)eventData.event_id, _pageOffset);
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_RANKING_TOP) );
		foreach (var param in GameDataCache.PointEventRankingTop) {
			rankingList.Add(param);
		}

		// totalAmount only grows, so a short final page does not shrink the page size that
		// LoadRankingFeedPage uses.
		if (rankingList.Count > totalAmount)
		{
			totalAmount = rankingList.Count;
		}
	}
	private IEnumerator loadRankingSelfList(int _pageOffset = 0) {
		rankingList.Clear();
		rankingPage = -1;
		
		SceneManager.Instance.LoadPointEventRankingList(true, (int)eventData.event_id, _pageOffset);
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_RANKING) );
		foreach (var param in GameDataCache.PointEventRanking) {
			rankingList.Add(param);
		}

		if (rankingList.Count > totalAmount)
		{
			totalAmount = rankingList.Count;
		}
	}
	/// <summary>
	/// Friend lists leave totalAmount unchanged.
	/// </summary>
	private IEnumerator loadRankingFriendList() {
		rankingList.Clear();
		rankingPage = -1;
		
		SceneManager.Instance.LoadPointEventRankingFriendList(true, (int)eventData.event_id);
		yield	return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPES.GET_POINTEVENT_RANKING_FRIEND) );
		foreach (var param in GameDataCache.PointEventRankingFriend) {
			rankingList.Add(param);
		}
	}

	private void pointRankingDataSetter(GameObject obj, int pos)
	{
		RankingItem item = obj.GetComponent<RankingItem>();
		bool login_user = false;
		if (item != null)
		{
			PointRankingInfo param = new PointRankingInfo();
			if (rankingList.Count > pos)
			{
				// ゲスト以外の取得
				if (rankingList[pos].rank_value > 0)
				{
					param.name = rankingList[pos].chara_name;
					param.level = rankingList[pos].chara_rank;
					param.img_resource = rankingList[pos].chara_res;
					param.rank_value = rankingList[pos].rank_value;
					param.rank_point = rankingList[pos].rank_point;
					param.mine = rankingList[pos].mine;
					login_user = true;
					
					// Example: rows with offsets 20, 21 and 22 leave rankingPage at 20, whatever
					// order they are drawn in.
					if (rankingPage < 0 || rankingList[pos].offset < rankingPage)
					{
						rankingPage = rankingList[pos].offset;
					}
				}
			}
			else {
				// The extra row at index rankingList.Count receives the paging data instead of a
				// player.
				item.SetPageData(eventData.all_player_num, rankingPage, totalAmount);
			}

			item.SetData(param, login_user);
		}
	}
	
	// ランキング報酬一覧			
	public IEnumerator rankingRewardInitialize() {
		// Leaves this scene for the ranking reward scene without changing CurrentPhase.
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		SceneManager.Instance.SetNextSceneAdditive( "PointEventRankingReward", true );
	}

	// イベント詳細
	public IEnumerator eventDetailInitialize() {
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		SceneManager.Instance.SetNextSceneAdditive( "PointEventDetail", true );
	}
	
	// イベントクエスト
	public IEnumerator changeSceneEventQuest() {
		yield return StartCoroutine( CloseMoveAnimation(CurrentPhase) );
		
		// クエストPartの初期化
		QuestManager.Instance.questType = 1;
		// The quest manager is set up with the event quest, cast to uint, before PreQuest loads.
		QuestManager.Instance.changeQuestPhase( QuestManager.QUEST_PHASE.SETUP_STAGE );
		QuestManager.Instance.questData.questId = (uint)eventData.event_quest_id;
		
		SceneManager.Instance.SetNextSceneAdditive( "PreQuest", true );
	}
	
	
	/**
	 * WebView上で何かしらのプルで閉じる用の
	 **/
	public void pushWebViewClose() {
		// Loads the blank event page, then hides the view and its panel.
		WebView.loadUrl("https://api.game.example/app/PointEventPage/" + WEBVIEW_BLANK_FILENAME);
		WebView.hide ();
		WebViewPanal.SetActive (false);
	}
	public void pushWebViewOpen(string url) {
	}


	/**
	 * 各ページ移動ボタンのCallback
	 **/
	public void pushRankingRewardButton() {
		StartCoroutine(rankingRewardInitialize());
	}
	public void pushEventDetailButton() {
		StartCoroutine(eventDetailInitialize());
	}
	public void pushRankingButton() {
		// ポイントランキングページ
		if (CheckRankingAgreegate(eventData.ranking_status, eventData.event_quest_id))
		{
			popupWindow.Open("ランキング", "ランキング結果の集計中です...");
		}
		else
		{
			// Entering the ranking page always starts on the top tab.
			rankingPhase = RANKING_PHASE.RANKING_TOP;
			StartCoroutine(pointRankingInitialize());
		}
	}
	public void pushPointRewardButton() {
		// イベント報酬ページ
		StartCoroutine(pointRewardInitialize());
	}
	public void pushEventQuestButton() {
		// イベント発生
		StartCoroutine(changeSceneEventQuest());
	}
	
	/**
	 * ランキングタブボタンのCallback
	 **/
	public void pushRankingTopButton() {
		// Tapping the active tab does nothing. Otherwise the list reloads in place, without the
		// open and close tweens.
		if (rankingPhase != RANKING_PHASE.RANKING_TOP)
		{
			rankingPhase = RANKING_PHASE.RANKING_TOP;
			StartCoroutine(loadRankingList());
		}
	}
	public void pushRankingSelfButton() {
		if (rankingPhase != RANKING_PHASE.RANKING_SELF)
		{
			rankingPhase = RANKING_PHASE.RANKING_SELF;
			StartCoroutine(loadRankingList());
		}
	}
	public void pushRankingFriendButton() {
		if (rankingPhase != RANKING_PHASE.RANKING_FRIEND)
		{
			rankingPhase = RANKING_PHASE.RANKING_FRIEND;
			StartCoroutine(loadRankingList());
		}
	}

	/**
	 * ランキング移動ボタンのCallback
	 **/
	public void pushRankingNextButton() {
		StartCoroutine(LoadRankingFeedPage(LIST_NEXT_ONE));
	}
	public void pushRankingProceedButton() {
		StartCoroutine(LoadRankingFeedPage(LIST_NEXT_MUL));
	}
	public void pushRankingPreviousButton() {
		StartCoroutine(LoadRankingFeedPage(-LIST_NEXT_ONE));
	}
	public void pushRankingRegressButton() {
		StartCoroutine(LoadRankingFeedPage(-LIST_NEXT_MUL));
	}

	/**
	 * ランキング移動ページ遷移用
	 **/
	private IEnumerator LoadRankingFeedPage(int _value)
	{
		int offset = -1;
		// Moves by whole pages from the lowest offset seen. Example: rankingPage 20, totalAmount
		// 10 and _value -10 give -80, clamped to 0. Past all_player_num, the offset snaps down to
		// a page start: 95 players with page size 10 give 90.
		offset = rankingPage + _value * totalAmount;
		if (offset < 0)
		{
			offset = 0;
		}
		else if (offset > eventData.all_player_num)
		{
			int tmp = eventData.all_player_num / totalAmount * totalAmount;
			offset = tmp;
		}
		
		// Friend rankings have no paging, so the page manager is left unchanged.
		if (RankingPhase == RANKING_PHASE.RANKING_TOP)
		{
			yield return StartCoroutine(loadRankingTopList(offset));
		}
		else if (RankingPhase == RANKING_PHASE.RANKING_SELF)
		{
			yield return StartCoroutine(loadRankingSelfList(offset));
		}
		else
		{
			yield break;
		}
		
		// Rebuilds with one extra row for the page controls, even when the page is empty.
		yield return StartCoroutine(rankingPageManager.Initialize(rankingList.Count + 1, rankPrefab));
	}
	

}
