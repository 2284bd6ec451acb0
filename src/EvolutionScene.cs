/*
 * Runs the evolution menu as three panels: the base list, the standby recipe preview and material
 * select. Every panel switch goes through transition, which drops any request made while another
 * switch is still running. Loading fetches master data, loads the icon atlases of all owned and
 * material cards, builds the base list and plays a tutorial. On confirm,
 * startSendEvolutionAndProduction sends the request and applies the reply's money, new card,
 * deleted instances and deck changes to GameDataCache. It then fills EvolutionProductionScene's
 * static fields and switches to that scene; on return, NotifyChanged rebuilds the base list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using libmwf.Connect;

/// <summary>
/// Scene - 進化.
/// </summary>
public class EvolutionScene : Scene {
	/// <summary>
	/// Server reply read by sendEvolution; any array or card parameter left null is skipped there.
	/// </summary>
	[System.Serializable]
	public class ReceiveResultData : DataInterface
	{
		public bool isResult;							//情報
		public int afterMoney;							//進化後のお金
		public int beforeMoney;							//進化前のお金
		public ulong[] deleteInstanceList;				//止めるインスタンスリスト
		public ChangeDeckData[] changeDeckDataList;		//変更するデッキデータ
		public MenuCardParam afterCardParams;			//作成したカード
		
		public ReceiveResultData()
		{
			isResult = false;
			afterMoney = 0; 
			beforeMoney = 0;
			deleteInstanceList = null;
			changeDeckDataList = null;
			afterCardParams = null;
		}
	}
	

	/// <summary>
	/// One deck slot to repoint: sendEvolution moves slotId in deckType to the new card's instance
	/// id.
	/// </summary>
	public class ChangeDeckData
	{
		public int deckType;
		public ulong slotId;
		public ChangeDeckData()
		{
			deckType = 0;
			slotId = 0;
		}
	}

	public IconAtlasLoader iconAtlasLoader;							//Icon用Atlas
	public EvolutionBaseWindow baseWindow;							//進化元一覧の親ゲームオブジェクト（1段目）
	public EvolutionStanbayWindow standbyWindow;					//進化画面の親ゲームオブジェクト
	public EvolutionMaterialSelectWindow materialSelectWindow;		//素材選択
	public CharSelect_PossessionCount possessionCount;				//所持数
	public PopupSimple deckCostOverPopupWindow;						// コストオーバー
	public PopupSimple notCardPopup;										//カードを選択してください
	public delegate void PushBackButtonEvent();						//戻る動作

	private EvolutionScene.ReceiveResultData receiveResult;		//通信をした時の結果
	private HeaderAndFooterScene headerAndFooter;					//ヘッダーアンドフッダー
	/// <summary>
	/// True for the whole run of a transition coroutine.
	/// </summary>
	private bool isLock;											//演出中はロックする
	private IconBase selectIcon;									//今選んでいるアイコン
	/// <summary>
	/// Last result of the deck checks in NotifyChanged; a positive value means a deck needs
	/// editing.
	/// </summary>
	private int deckType;											//デッキタイプ
	/// <summary>
	/// Set before leaving for the production scene, or when the reply lacks the new card's master
	/// data, so that NotifyChanged rebuilds the base list.
	/// </summary>
	private bool isProduction;										//プロダクション中かどうか
	[SerializeField] private UIButton backButton;
	[SerializeField] private UISprite titleSprite;
	[SerializeField] private GameObject baseSortButton;
	[SerializeField] private GameObject materialsSortButton;
	
	public PopupSimple NotCardPopup
	{
		get{	return notCardPopup;	}
	}
	
	
	protected override void Initialize()
	{
		// Windows get their scene reference before anything is shown; only the base list and its
		// sort button start visible.
		baseWindow.initialize(this);					//Baseの初期化
		standbyWindow.evolutionScene = this;
		materialSelectWindow.initialize(this);			//素材選択画面の初期化
		
		baseWindow.gameObject.SetActive( true );
		baseSortButton.SetActive( true );
		standbyWindow.gameObject.SetActive( false );
		materialSelectWindow.gameObject.SetActive( false );
		materialsSortButton.SetActive( false );

		// At the top panel, back leaves for the character menu.
		backEvent = delegate () {
			SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
		};
		
		//戻り先の背景とヘッダーはCharacterMenu
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
	}
	
	protected override IEnumerator LoadCoroutine()
	{
		// Waits for any running master connection, issues a new master request, then waits again
		// until that request is gone.
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType( (int)CONNECTION_ID.MASTER ));
		SceneManager.Instance.multiLoad( 33559945ul, 0, null, false, true, string.Empty, true );		//マスター情報のリクエスト
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType( (int)CONNECTION_ID.MASTER ));
		
		// リソース名群
		List<string> resouceList = new List<string>();

		// Resource names from owned cards and from evolution materials are merged without
		// duplicates, so each atlas is requested once.
		foreach( KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots ){
			if( !resouceList.Contains( kvp.Value.resource ) ){
				resouceList.Add( kvp.Value.resource );
			}
		}
		foreach( KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.EvolutionMaterial ){
			if( !resouceList.Contains( kvp.Value.resource ) ){
				resouceList.Add( kvp.Value.resource );
			}
		}
		yield return StartCoroutine( iconAtlasLoader.LoadAtlas(resouceList.ToArray()) );
		
		//画面ロード
		possessionCount.SetTotal(GameDataCache.cardInventorySlots.Count);
		possessionCount.SetLimit(GameDataCache.GUserStatus.inventoryMaxSlot);
		
		//所持アイコン群生成
		yield return StartCoroutine( baseWindow.createSummary() );
		
		//ナビコメント
		setNavigation( new string[]{"進化させたい家電少女を選択してください。"} );
		//windowトゥイーン発火
		StartCoroutine( baseWindow.playTweener(true) );
		
		//誘導
		yield return StartCoroutine(startSimpleTutorial("tutorial_evolution", "evolution", 3));
		
		// Buttons are enabled only after the tutorial coroutine has finished.
		Scene.fButtonEnable = true;
	}
	
	protected override IEnumerator EndCoroutine()
	{
		// Only panels that are still visible play their exit tween.
		if( baseWindow.gameObject.activeSelf )
		{
			yield return StartCoroutine( baseWindow.playTweener(false) );
		}
		if( standbyWindow.gameObject.activeSelf )
		{
			yield return StartCoroutine( standbyWindow.playTweener(false) );
		}
		OverlayUIController.FadeOut( 0.15f, 0, 0, 0, 1, true );
		// The reply is dropped and the atlases cleared while the fade is still running.
		receiveResult = null;
		iconAtlasLoader.ClearAtlas();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}

	//イベント発火
	public override void NotifyChanged()
	{
		OverlayUIController.FadeIn( 0.15f );
		if( selectIcon != null ){
			// selectIcon was stored by toCharacterDetail; its lock mark is refreshed from the
			// card's current lock_status, and then it is forgotten.
			changeLockIcon( selectIcon );
			selectIcon = null;
		}
		if( isProduction ){
			isProduction = false;
			//進化のシーンから戻ってきたら（進化元が消えているはずなので）
			baseWindow.gameObject.SetActive( true );	
			// Rebuilt because the cards used in the evolution are removed from the cache by
			// sendEvolution.
			StartCoroutine(resetBaseList());														//リストの更新
		}
		
		// 演出終わり次第チェック
		if (( deckType = GameDataCache.isDeckCostOver()) > 0) {
			deckCostOverPopupWindow.Open(string.Empty, "コストの上限を超えている\n編成があります。\n再度編成をしてください。", gameObject, "pushButtonFromCostOver");
		}
		if (( deckType = GameDataCache.isDeckSameSet()) > 0) {
			deckCostOverPopupWindow.Open(string.Empty, "同じ家電少女が編成されています。\n再度編成をしてください。", gameObject, "pushButtonFromCostOver");
		}
	}

	public override void onCreateHeaderAndFooter()
	{
		headerAndFooter = SceneManager.Instance.getHeaderFooterScene();
	}
	
	
	//////////////////////////////////////////////
	//
	//各シーンへ遷移
	//
	//////////////////////////////////////////////
	public void pushBaseSelectToStandby( EvolutionSummaryItem item )
	{
		// Each push method runs its panel switch through transition, so a tap made during another
		// switch is ignored.
		StartCoroutine( transition( baseSelectToStandby(item) )  );
	}
	
	public void pushStandbyToBaseSelect()
	{
		StartCoroutine( transition( standbyToBaseSelect() )  );
	}
	
	public void pushStandbyToMaterialSelect( EvolutionSummaryItem item )
	{
		StartCoroutine( transition( standbyToMaterialSelect(item) )  );
	}
	
	public void pushMaterialSelectToStandby()
	{
		StartCoroutine( transition( materialSelectToStandby() )  );
	}
	
	public void pushCharacterDetail( MenuCardParam cardParameter, IconBase iconBase )
	{
		StartCoroutine( transition(toCharacterDetail(cardParameter,iconBase)) );
	}
	
	public void pushSendEvolutionAndProduction(EvolutionSummaryItem item, List<ulong> materials)
	{
		StartCoroutine( transition(startSendEvolutionAndProduction(item,materials)) );
	}

	public void pushBackButton()
	{
		if(backEvent != null) {
			backEvent();
		}
	}

	// 戻るボタンを押した時の処理.
	private PushBackButtonEvent backEvent;

	//////////////////////////////////////////////
	//
	//各シーン状態
	//
	//////////////////////////////////////////////
	//standby to baseSelect
	private IEnumerator standbyToBaseSelect()
	{
		
		yield return StartCoroutine(standbyWindow.playTweener( false ));
		standbyWindow.gameObject.SetActive( false );
		
		//ナビメッセージを子供に見せる
		setNavigation( new string[]{"進化させたい家電少女を選択してください。"} );
		
		// The title and back action are restored to their base-list state.
		titleSprite.spriteName = "title_kaden_03";
		titleSprite.MakePixelPerfect();

		// 上位からこの画面を表示したので、戻ったときはすぐには戻らない.
		backEvent = delegate () {
			SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
		};
			
		
		//以下はscene遷移のために必要な物
		baseSortButton.SetActive( true );
		materialsSortButton.SetActive( false );
		baseWindow.gameObject.SetActive( true );
		// Refreshed because the selection may have changed while the standby panel was shown.
		baseWindow.refresh();																							//リスト更新
		yield return StartCoroutine(baseWindow.playTweener( true ));
	}
	
	//base select to standby
	private IEnumerator baseSelectToStandby( EvolutionSummaryItem item )
	{
		// masterDataはcardAllMasterSlotsから取れるが、問題はサーバー側に最終更新があるかどうか
		// わからないし最終更新があるたびに取得してたのでは意味がなくなる
		// とりあえずは最大限取得して処理をするけれどもすでにあった場合は更新しないと言う状態で進める。
		MenuCardParam param = item.getBasecardParam();
		// The callback stores the fetched master data on the card parameter before the exit tween
		// plays.
		yield return StartCoroutine( GameDataCache.getMasterDataByManageId( 
			param.manageId,
			delegate(CardMasterParams result)
			{
				param.master = result;
			})
		);

		//windowトゥイーン発火
		yield return StartCoroutine(baseWindow.playTweener( false ));																//進化元一覧の退場アニメーション
		baseWindow.gameObject.SetActive( false );
		
		//進化パネルの情報更新
		MenuCardParam baseCardParam = item.getBasecardParam();
		MenuCardParam afterCardParam = item.getEvolutioncardParam();

		// masterDataはcardAllMasterSlotsから取れるが、問題はサーバー側に最終更新があるかどうか
		// わからないし最終更新があるたびに取得してたのでは意味がなくなる
		// とりあえずは最大限取得して処理をするけれどもすでにあった場合は更新しないと言う状態で進める。
		yield return StartCoroutine( GameDataCache.getMasterDataByManageId( 
			baseCardParam.manageId,
			delegate(CardMasterParams result)
			{
				baseCardParam.master = result;
			})
		);
		// The after card's master data is looked up by the item's after manage id.
		yield return StartCoroutine( GameDataCache.getMasterDataByManageId( 
			item.AfterManageID,
			delegate(CardMasterParams result)
			{
				afterCardParam.master = result;
			})
		);
		// The after card's atlas is loaded only when its master data arrived.
		if(afterCardParam.master != null) {
			yield return StartCoroutine( iconAtlasLoader.LoadAtlas(new string[]{afterCardParam.master.resource}) );
		}

		standbyWindow.gameObject.SetActive( true );
		standbyWindow.updateWindowParameter( item );
		yield return StartCoroutine(standbyWindow.playTweener( true ));
		
		//ナビメッセージを子供に見せる
		setNavigation( new string[]{"「改造する」をタッチすると家電少女が進化します。改造に選択された家電少女はなくなります。"} );
	}

	
	//standby to materialSelect
	private IEnumerator standbyToMaterialSelect( EvolutionSummaryItem item )
	{
		yield return StartCoroutine(standbyWindow.playTweener( false )); 												//待機トゥイーン
		standbyWindow.gameObject.SetActive( false );
		
		titleSprite.spriteName = "title_compo_03";
		titleSprite.MakePixelPerfect();
		
		// Back now returns to the standby panel instead of leaving the scene.
		backEvent = new PushBackButtonEvent(this.pushMaterialSelectToStandby);
		
		baseSortButton.SetActive( false );
		materialsSortButton.SetActive( true );
		setNavigation( new string[]{"改造素材を選択してください。"} );
		materialSelectWindow.gameObject.SetActive( true );
		// The list is built after the window is activated, from the base instance id, the recipe
		// and the standby window's current selection.
		yield return StartCoroutine(materialSelectWindow.createSummary(  item.getBasecardParam().instanceId, item._Recipe, standbyWindow.SelectMaterialList   ));									//素材リスト作成
		yield return StartCoroutine(materialSelectWindow.playTweener( true )); 												//素材選択リスト
	}
	
	//materialSelect to standby
	private IEnumerator materialSelectToStandby()
	{
		// Closed in case the prompt was left open when leaving material select.
		notCardPopup.Close();
		yield return StartCoroutine(materialSelectWindow.playTweener( false )); 												//素材選択リストトゥイーン停止
		materialSelectWindow.gameObject.SetActive( false );
		backEvent = delegate () {
			SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);
		};
		setNavigation( new string[]{"「改造する」をタッチすると家電少女が進化します。改造に選択された家電少女はなくなります。"} );
		
		// The recipe view is updated before the panel reappears, so it shows the materials just
		// chosen.
		standbyWindow.updateRecipeView();							//レシピの情報を更新
		standbyWindow.gameObject.SetActive( true );
		yield return StartCoroutine(standbyWindow.playTweener( true ));
	}

	/// <summary>
	/// カード編成画面へ
	/// </summary>
	private IEnumerator toDeckEditScene()
	{
		// Fades out fully before switching to the deck edit scene.
		OverlayUIController.FadeOut( 0.3f, 0, 0, 0, 1, true );
		yield return StartCoroutine( OverlayUIController.Instance.waitFade() );
		SceneManager.Instance.SetNextSceneAdditive("DeckEdit", true );
	}

	//Character Detail
	private IEnumerator toCharacterDetail( MenuCardParam menuCardParam, IconBase iconBase )
	{
		//戻るシーンの設定
		CharacterDetailScene.backSceneName = "Evolution";
		// The return scene and card are written to static fields before the switch, because the
		// detail scene reads them there.
		CharacterDetailScene.s_MenuCardParam = menuCardParam;
		OverlayUIController.FadeOut( 0.15f, 0, 0, 0, 1, false );
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		// A null icon leaves any earlier selectIcon in place; NotifyChanged uses it to refresh the
		// lock mark on return.
		if(iconBase != null)
		{
			selectIcon = iconBase;
		}
		
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false );
	}
	
	//standby to production
	private IEnumerator standbyToProduction()
	{
		yield return StartCoroutine(standbyWindow.playTweener( false ));																	//主待機演出
		standbyWindow.gameObject.SetActive( false );
		
		OverlayUIController.FadeOut( 0.15f, 0, 0, 0, 1, false );
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		
		// Set before the switch so NotifyChanged rebuilds the base list when this scene is shown
		// again.
		isProduction = true;
		SceneManager.Instance.SetNextSceneOnCache("EvolutionProduction", false );
	}
	
	/// <summary>
	/// 進化した時の通信とデータ整理
	/// </summary>
	public IEnumerator startSendEvolutionAndProduction( EvolutionSummaryItem item, List<ulong> materials )
	{
		MenuCardParam beforeParam = item.getBasecardParam();
		MenuCardParam afterParam = item.getEvolutioncardParam();
		int recipeId = item.RecipeId;
		string materialsString = string.Empty;
		foreach( ulong id in materials ){
			// Ids are joined with commas: {12, 34} gives "12,34", and an empty list gives an empty
			// string.
			materialsString += (materialsString.Length > 0?",":string.Empty) + id.ToString();
		}

		yield return StartCoroutine(sendEvolution( recipeId, beforeParam.instanceId, materialsString));		//通信開始
		
		// A null reply ends the coroutine here, and the standby panel stays as it is.
		if(receiveResult != null){										//通信が終わったら処理を開始させる
			// Without the after card's master data the production has no name or resource, so the
			// standby panel closes and NotifyChanged runs directly, as it would on a normal
			// return.
			if(afterParam.master == null){
				yield return StartCoroutine(standbyWindow.playTweener( false ));
				standbyWindow.gameObject.SetActive( false );
				isProduction = true;
				NotifyChanged();
				yield break;
			}
			//fadeout
			OverlayUIController.FadeOut( 0.15f, 0, 0, 0, 1, true );
			yield return StartCoroutine(OverlayUIController.Instance.waitFade());
			
			//マテリアル情報を取得
			for( int i = 0; i < 5; ++i ){
				GameObject material = item.getMaterial(i);
				IconCardParameter iconParam = material.GetComponent<IconCardParameter>();
				if( iconParam == null || iconParam.getMenuCardParam() == null ) continue;
				// EvolutionProductionScene clears this list when it ends.
				EvolutionProductionScene.s_materialResouceList.Add( iconParam.getMenuCardParam().resource );
			}
			
			EvolutionProductionScene.s_beforeCardResourceName = beforeParam.resource;
			EvolutionProductionScene.s_beforeCardVoiceName = beforeParam.master.resource_voice;
			EvolutionProductionScene.s_beforeName = beforeParam.master.display_name;
			
			EvolutionProductionScene.s_afterCardResourceName = afterParam.master.resource;
			EvolutionProductionScene.s_afterName = afterParam.master.display_name;
			// The numeric rare value is cast to AppDefine.Rarity and turned into its display
			// string.
			EvolutionProductionScene.s_afterRarity = AppDefine.getRarityString((AppDefine.Rarity)afterParam.master.rare);

			EvolutionProductionScene.s_nextScene = "Evolution";
			yield return StartCoroutine(standbyToProduction());							//演出を待って次のシーンへ
		}
	}

	/// <summary>
	/// 進化した時の通信処理
	/// </summary>
	private IEnumerator sendEvolution( int recipeid, ulong baseInstanceId, string materials)
	{
		//新規の家電少女作成
		ConnectorManager conMgr = ConnectorManager.getInstance;
		// The same type value is used to create, wait for and collect this connection.
		int type = 128;
		string url = "composition/composition_evolution";
		List<P_GET> pList = new List<P_GET>();
		pList.Add(new P_GET(PAttribute.STRING, "baseInstanceId",baseInstanceId.ToString()));
		pList.Add(new P_GET(PAttribute.STRING, "recipe_id",recipeid.ToString()));
		pList.Add(new P_GET(PAttribute.STRING, "materials",materials));
		conMgr.createConnectInstance<ReceiveResultData>(type, url, pList, true, string.Empty, false, true );	
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType( type ));
		
		//終了した通信情報を取得
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection( type );
		ReceiveResultData data = null;
		// Every finished connection of this type is deleted, and the result of the last one is
		// kept.
		if(clist.Count > 0)
		{
			foreach( CONNECTION_DATA c in clist )
			{
				data = c.c.getResult<ReceiveResultData>();
				ConnectorManager.getInstance.deleteConnection(c);
			}		
		}
		
		//情報格納
		if(data != null)
		{
			ulong afterInstanceId = 0;
			setMoney(data.afterMoney);
			if(data.afterCardParams != null)
			{
				//進化して出た新規の家電少女をキャッシュに保存（もともとそのプレイヤーが持っていたのか、新規獲得したのかは関係なし・・・)
				GameDataCache.setCardSlotParam(data.afterCardParams);
				// Stays 0 when the reply has no new card, and the deck changes below then use 0.
				afterInstanceId = data.afterCardParams.instanceId;
				//図鑑データがなければ作成しながら保存
				if( !GameDataCache.isCardDataInPictureBook(data.afterCardParams.manageId) ){	//manageIDで判別(getCardMasterParamByMasterId)
					GameDataCache.setPictureData(data.afterCardParams.createPictureBookCard(ConnectionEnd.CONNECT_TYPE_HTTP.SLOT_COLLECTION));
				}
			}
			if(data.deleteInstanceList != null)
			{
				//消えたインスタンスを削除
				foreach( ulong instanceId in data.deleteInstanceList )  GameDataCache.deleteCardSlotParamByInstanceId(instanceId);
			}
			if(data.changeDeckDataList != null)
			{
				//デッキに指定されていた家電少女が含まれていれば、指定されていたデッキのslotidを進化後のものへ変更
				foreach( ChangeDeckData changeDeckData in data.changeDeckDataList )
				{
					// Each listed deck slot is pointed at the evolved card's instance.
					GameDataCache.changeDeckSlotInstance(changeDeckData.deckType,changeDeckData.slotId,afterInstanceId);
				}
			}
		}
		
		// Stored even when null; startSendEvolutionAndProduction checks it to decide whether to
		// continue.
		receiveResult = data;
	}

	public void setNavigation(string[] message){
		// headerAndFooter stays null until onCreateHeaderAndFooter runs, and messages sent before
		// then are dropped.
		if( headerAndFooter != null ){
			headerAndFooter.setNavigateMessage(message);
		}
	}

	public UIAtlas getIconAtlas( string resouce ){
		return iconAtlasLoader.AtlasFromCardName(resouce);
	}

	public IEnumerator transition( IEnumerator coroutine ){
		// A call made while locked ends at once without running its coroutine, so the request is
		// dropped, not queued.
		if( isLock ) yield break;
		isLock = true;
		yield return StartCoroutine(coroutine);
		isLock = false;
	}

	//すべての条件を満たしているかどうか
	public bool isRecipeComplete( Recipe recipe, List<ulong> instanceList){
		// Elements whose index is outside the list are skipped, so a recipe with no slot in range
		// counts as complete.
		foreach( RecipeElement e in recipe.elementList){
			int index = getIndexByElementType(e.getElementType());
			if( instanceList.Count > index ){
				MenuCardParam param = GameDataCache.getMenuCardParamByInstanceId(instanceList[index]);
				if( !e.isMatch(param) ) return false;
			}
		}
		return true;
	}
	
	public int getIndexByElementType( AppDefine.RecipeElementType type ){
		// 99 stands for any type other than MATERIAL1–5; callers skip it with their Count > index
		// checks.
		int index = 99;
		switch( type ){
		case AppDefine.RecipeElementType.MATERIAL1: index = 0; break;
		case AppDefine.RecipeElementType.MATERIAL2: index = 1; break;
		case AppDefine.RecipeElementType.MATERIAL3: index = 2; break;
		case AppDefine.RecipeElementType.MATERIAL4: index = 3; break;
		case AppDefine.RecipeElementType.MATERIAL5: index = 4; break;
		}
		return index;
	}
	
	private IEnumerator resetBaseList()
	{
		//所持リスト更新
		yield return StartCoroutine(baseWindow.createSummary());
		
		possessionCount.SetTotal(GameDataCache.cardInventorySlots.Count);
		possessionCount.SetLimit(GameDataCache.GUserStatus.inventoryMaxSlot);

		titleSprite.spriteName = "title_kaden_03";
		titleSprite.MakePixelPerfect();

		// 上位からこの画面を表示したので、戻ったときはすぐには戻らない.
		backEvent = delegate () {
			SceneManager.Instance.SetNextSceneAdditive("CharacterMenu", true);	
		};
		
		// Not awaited, so the entrance tween runs while the navigation message is set.
		StartCoroutine( baseWindow.playTweener( true ));//進化元一覧の登場アニメーション
		setNavigation( new string[]{"進化させたい家電少女を選択してください。"} );
	}
	
	/////////////////////////////////////////////////
	///
	/// アイコンに焦点を当たった時のイベントの処理
	/// 
	////////////////////////////////////////////
	private void changeLockIcon( IconBase iconBase )
	{
		//アイコンのパラメータ取得
		IconCardParameter iconCardParameter = iconBase.gameObject.GetComponent<IconCardParameter>();
		// Icons without a card parameter keep their current lock mark.
		MenuCardParam menuCardParam = (iconCardParameter == null)?null:iconCardParameter.getMenuCardParam();
		
		//パラメータがあったらアイコンから情報を取得してセット
		if(menuCardParam != null) iconBase.setAttribute( IconAttribute.AttributeType.LOCK, (menuCardParam.lock_status == 1) );
	}
	
	///////////////////////////////////
	///所持金を表示する
	/// <summary>
	/// </summary>
	/// <param name='num'>
	/// 金額
	/// </param>
    private void setMoney(int num)
    {
    	// Money is shown only once the header/footer reference exists.
    	if( headerAndFooter != null)
		{
			headerAndFooter.setMoney(num);
		}
	}
}
