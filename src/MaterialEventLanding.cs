/*
 * Runs the material event landing screen. initialize hands the atlas loaders and the detail and
 * trade callbacks to the trade list, and must run before load. load shows the top banner and the
 * material icons with their owned counts, then starts loading the exchange shop banner and product
 * summary. The push handlers forward to the scene or open the item, card and exchange popups, and
 * they do nothing while isTransition is set. pushTradePopupOpen stores selectProduct so that
 * pushTrade can send it to labo/start, and the reply updates cached counts, stock and shop data
 * before the icons and trade list are refreshed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MaterialEventLanding : MonoBehaviour {

	/// <summary>
	/// One material slot: an icon and a label for the owned count. The slot's position in
	/// itemObjectList matches the index into the sorted materialList, and pushMaterialIcon parses
	/// the touched object's name back into that index.
	/// </summary>
	[Serializable]
	public class ItemObjecs{
		public IconBase	sprite;
		public UILabel	label;
	}
	[SerializeField]
	private ItemAtlasLoader itemAtlasLoader;
	[SerializeField]
	private IconAtlasLoader iconAtlasLoader;
	[SerializeField]
	private List<UISprite>	applySpriteList;
	[SerializeField]
	private	UITexture laboBanner;
	[SerializeField]
	private	TextureLoader topTexture;
	[SerializeField]
	private	TradeList	tradeList;
	[SerializeField]
	private	PopupSimple	tradePopup;
	[SerializeField]
	private	SimpleDetailPopup	itemDetailPopup;
	[SerializeField]
	private	SimpleDetailPopup	cardDetailPopup;
	[SerializeField]
	private	PopupSimple	simplePopup;
	[SerializeField]
	private GameObject	listTarget;
	[SerializeField]
	private List<ItemObjecs>	itemObjectList	= new List<ItemObjecs>();
	[SerializeField]
	private	MultiTweenerController tweener;

	private	EventLandingScene	landingScene;
	private PointEvent	eventData;
	/// <summary>
	/// Set by pushTradePopupOpen, read by pushTrade, and cleared in sendTrade once the reply has
	/// been collected.
	/// </summary>
	private LaboProduct	selectProduct;
	[SerializeField]
	private	bool	isSummaryCreated;
	[SerializeField]
	private	bool	isTransition;
	

	//初期生成
	public void initialize( EventLandingScene scene ){

		// The list's detail event lands in pushDetail and its item event in pushTradePopupOpen.
		// The landing scene is kept so that pushEventDetail and pushQuest can forward to it.
		tradeList._IconAtlasLoader = iconAtlasLoader;
		tradeList._ItemAtlasLoader = itemAtlasLoader;
		tradeList.PushDetailEvent = pushDetail;
		tradeList.PushItemEvent = pushTradePopupOpen;
		tradeList.initialize ();
		this.landingScene = scene;
	}

	//データを使って表示を変更
	public IEnumerator load(UIAtlas mainAtlas, PointEvent eventData){

		// eventData is kept for updateMaterialIconCount, pushMaterialIcon and pushTrade. The top
		// texture download runs on its own, without being awaited, while this coroutine waits on
		// the connector for the CONNECT_MULTI type.
		this.eventData = eventData;
		StartCoroutine(topTexture.WWWPNGTexture( "bn/" + eventData.event_page_top_resource, false));
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));	
		
		foreach( UISprite sprite in applySpriteList ){
			sprite.atlas = mainAtlas;
			sprite.spriteName = sprite.gameObject.name;
		}

		if( eventData.materialList != null && eventData.materialList.Length > 0 ){
			// Sorts in place by ascending Priority, so slot order and the indexes used later
			// agree. For example, priorities 3, 1 and 2 end up in slots 0, 1 and 2 as 1, 2 and 3.
			Array.Sort (eventData.materialList, ( a, b ) =>  a.Priority.CompareTo( b.Priority ));		//Prioctityを見てソート

			// Collects each distinct icon resource once for the atlas request. Materials with no
			// cached info add nothing.
			List<string> resourceList = new List<string>();
			foreach( EventMaterialData data in eventData.materialList ){
				ItemInfo info = GameDataCache.getMaterialInfo( data.ManageId );
				if(info != null && !resourceList.Contains( info.master.resource ))
					resourceList.Add( info.master.resource );
			}

			// The atlas load is awaited because the slot loop below reads atlases through
			// AtlasFromCardName.
			yield return StartCoroutine( iconAtlasLoader.LoadAtlas( resourceList.ToArray() ) );				//Atlasのロード

			// Slot a is shown when material a exists. For example, 5 slots and 3 materials hide
			// slots 3 and 4. A shown slot whose material has no cached info keeps whatever icon
			// and label it had before.
			for( int a = 0 ; a < itemObjectList.Count ; a++ ){
				if( eventData.materialList.Length > a ){
					itemObjectList[a].sprite.gameObject.SetActive(true);
					ItemInfo info = GameDataCache.getMaterialInfo( eventData.materialList[a].ManageId );
					if( info != null ){
						itemObjectList[a].sprite.setAtlas( iconAtlasLoader.AtlasFromCardName( info.master.resource ), info.master.resource + "_iconlist" );	//アイコン情報のセット
						itemObjectList[a].label.text = GameDataCache.getMaterialCount( info.manageId ).ToString();	//手持ち数の更新
						itemObjectList[a].sprite.setTouchEvent("pushMaterialIcon", "pushMaterialIcon", gameObject );	//プッシュイベントのセット
					}
				}else{
					itemObjectList[a].sprite.gameObject.SetActive(false);
				}
			}
		}else{
			// With no materials at all, every slot is hidden.
			for( int a = 0 ; a < itemObjectList.Count ; a++ )
				itemObjectList[a].sprite.gameObject.SetActive(false);
		}


		// The banner and the summary are started without waiting, so load returns before they
		// finish. isSummaryCreated reports when the summary is ready.
		if( eventData.event_labo_shop_id > 0 ){
			LaboData laboData = GameDataCache.getLaboShop( eventData.event_labo_shop_id );
			if( laboData != null ){
				StartCoroutine( loadLaboBanner( "Labo/" + laboData.resource + ".ast" ) );	//バナー画像のロード
				StartCoroutine( createLaboSummary( laboData.productList ) );				//プロダクト一覧のロード
			}
		}
	}

	//マテリアルのカウントを最新に
	public void updateMaterialIconCount(){
		// Refreshes only the count labels from the cache, by the same index as the slots. It
		// relies on load having set eventData.
		for( int a = 0 ; a < itemObjectList.Count ; a++ ){
			if( eventData.materialList != null && eventData.materialList.Length > a )
				itemObjectList[a].label.text = GameDataCache.getMaterialCount( eventData.materialList[a].ManageId ).ToString();
		}
	}

	//マテリアルアイコンが押された
	public void pushMaterialIcon(GameObject obj){
		// int.Parse throws if the object's name is not an integer. An index past the material list
		// is ignored.
		int index = int.Parse (obj.name);
		if( eventData.materialList != null && eventData.materialList.Length > index )
			pushDetail (GameDataCache.getMaterialInfo(eventData.materialList [index].ManageId));
	}
	
	//アイテム詳細ポップアップ表示用
	public void pushDetail(ItemInfo info){

		// A null info opens nothing. The icon comes from the icon atlas with the "_iconlist"
		// suffix, and updateView gets false.
		if (isTransition)
			return;
		if (info != null) {
			itemDetailPopup.Icon.atlas = iconAtlasLoader.AtlasFromCardName (info.master.resource);
			itemDetailPopup.Icon.spriteName = info.master.resource + "_iconlist";
			itemDetailPopup.updateView (false);
			itemDetailPopup.Open (info.master.display_name, info.master.explanation);
		}
	}
	
	//プロダクトが押された
	public void pushTradePopupOpen (LaboProduct product){

		if (isTransition)
			return;

		// The popup is chosen from the reward's MasterType. "card" fills the card popup with its
		// stats and skills. "item" uses ItemAtlas with Resource as the sprite name unchanged. Any
		// other type uses the icon atlas with Resource plus "_iconlist". Both popups receive
		// isLaboTradeSuccess for the product.
		selectProduct = product;
		if (selectProduct.reward.MasterType == "card") {
			cardDetailPopup.Icon.atlas = iconAtlasLoader.AtlasFromCardName (product.reward.Resource);
			cardDetailPopup.Icon.spriteName = product.reward.Resource + "_iconlist";
			cardDetailPopup.Lv	= product.reward.Level.ToString ();
			cardDetailPopup.Hp	= product.reward.Hp.ToString ();
			cardDetailPopup.Attack	= product.reward.Attack.ToString ();
			cardDetailPopup.Recovery 	= product.reward.Recovery.ToString ();
			cardDetailPopup.LeaderSkillName = "リーダー機能:" + product.reward.LeaderSkillDisplayName;
			cardDetailPopup.SkillName	= "機能:" + product.reward.SkillDisplayName;
			cardDetailPopup.LeaderSkillExplanation = product.reward.LeaderSkillExplanation;
			cardDetailPopup.SkillExplanation = product.reward.SkillExplanation;
			cardDetailPopup.updateView (GameDataCache.isLaboTradeSuccess (product));
			cardDetailPopup.Open (product.reward.DisplayName, product.reward.Explanation);
		} else {
			if (selectProduct.reward.MasterType == "item") {
				itemDetailPopup.Icon.atlas = itemAtlasLoader.getAtlas("ItemAtlas");
				itemDetailPopup.Icon.spriteName = product.reward.Resource;
			} else {
				itemDetailPopup.Icon.atlas = iconAtlasLoader.AtlasFromCardName (selectProduct.reward.Resource);
				itemDetailPopup.Icon.spriteName = product.reward.Resource + "_iconlist";
			}
			itemDetailPopup.updateView (GameDataCache.isLaboTradeSuccess (product));
			itemDetailPopup.Open (product.reward.DisplayName, product.reward.Explanation);
		}
	}

	
	//イベント詳細が押された
	public void pushEventDetail(){
		if (isTransition)
			return;
		// Only forwards to the landing scene.
		landingScene.pushEventDetailButton ();
	}

	//イベントクエストが押された
	public void pushQuest(){

		if (isTransition)
			return;
		landingScene.pushEventQuestButton ();
	}

	//交換所が押された
	public void pushLaboOpen(){

		if (isTransition)
			return;
		// The opening runs as a coroutine because it may have to wait for the summary.
		StartCoroutine (laboProdactListPopupOpen ());
	}

	//交換所が閉じられた
	public void pushLaboClose(){

		if (isTransition)
				return;
		// Undoes laboProdactListPopupOpen by moving the list back under this object at a fixed
		// local offset with unit scale, then closes the popup.
		tradeList.gameObject.transform.parent = transform;
		tradeList.gameObject.transform.localPosition = new Vector3 (200006, 0);
		tradeList.gameObject.transform.localScale = Vector3.one;
		tradePopup.Close ();
	}

	//交換が押された
	public void pushTrade(){

		if (isTransition)
			return;
		// Sends the event's shop id together with the product chosen in pushTradePopupOpen.
		StartCoroutine (sendTrade (eventData.event_labo_shop_id, selectProduct));
	}
	
	//演出再生
	public void playTween(bool isForward = true){
		tweener.Play (isForward);
	}

	//演出再生終了待ち
	public IEnumerator waitTween(){
		// Yields until the tweener's own wait coroutine ends.
		yield return StartCoroutine (tweener.WaitTween());
	}

	//交換所情報取得
	IEnumerator createLaboSummary( LaboProduct[] prodactList ){
		
		// Product resources are loaded before the summary is built, and the flag is raised only
		// after both have finished.
		yield return StartCoroutine (tradeList.resourceLoad (prodactList));
		yield return StartCoroutine (tradeList.createSummary (prodactList));
		isSummaryCreated = true;
	}

	//交換所の一覧表示
	IEnumerator laboProdactListPopupOpen(){
		
		// isTransition blocks the other push handlers until the list sits inside the opened popup.
		// The list is moved under listTarget at the origin, then refreshed and repositioned.
		isTransition = true;
		while (!isSummaryCreated)
						yield return null;
		tradePopup.Open ();
		tradeList.gameObject.transform.parent = listTarget.transform;
		tradeList.gameObject.transform.localPosition = Vector3.zero;
		tradeList.gameObject.transform.localScale = Vector3.one;
		tradeList.refresh (true);
		tradeList.reposition ();
		isTransition = false;
	}

	//交換所のバナー画像のロード
	IEnumerator loadLaboBanner(string path){
		// The bundle is loaded first, and its main asset is then read back as a Texture.
		// MakePixelPerfect runs only when a texture was found.
		yield return StartCoroutine( AssetBundleManager.Instance.LoadSingle(path, typeof(Texture), true));
		laboBanner.mainTexture = AssetBundleManager.Instance.GetMainAsset(path, typeof(Texture)) as Texture;
		if( laboBanner.mainTexture != null )
			laboBanner.MakePixelPerfect ();
	}

	//交換処理
	IEnumerator sendTrade( ulong laboId, LaboProduct product ){
		// The same connection index 210 is used to create, wait for and collect the request, which
		// carries the shop id as sid and the product id as pid.
		ConnectorManager m_Con = ConnectorManager.getInstance;
		const int m_idx = 210;
		const string _ConnectURL = "labo/start";
		List<P_GET> get_list = new List<P_GET>();
		get_list.Add(new P_GET(0, "sid", laboId.ToString()));
		get_list.Add(new P_GET(0, "pid", product.productId.ToString()));
		m_Con.createConnectInstance<LaboTradeResult>(m_idx, _ConnectURL, get_list, true, string.Empty, false, true);

		LaboTradeResult result = null;

		// Every finished connection for this index is deleted, and the result of the last one is
		// kept.
		yield return StartCoroutine( ConnectorManager.getInstance.waitConnectionByType(m_idx) );
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(m_idx);
		if (clist.Count > 0)
		{
			foreach (CONNECTION_DATA c in clist)
			{
				result = c.c.getResult<LaboTradeResult>();
				ConnectorManager.getInstance.deleteConnection(c);
			}
		}
		
		// Cleared whatever the reply, so a new trade needs a fresh product selection.
		selectProduct = null;
		
		if (result != null)
		{
			// Cached counts for the used materials are written first, so the icon refresh below
			// shows the new numbers.
			if(result.mi != null)
			{
				foreach (LaboTradeUseMaterialInfo m in result.mi) {
					GameDataCache.setMaterialCount (m.manageId, m.newCount, false);
				}
			}
			updateMaterialIconCount ();

			// A reward popup appears only when the reward display name is not empty.
			if (result.ri.displayName.Length > 0)
			{
				simplePopup.Open(string.Empty, ""+AppDefine.addColorAttributeString(Color.yellow, result.ri.displayName) + "\nを獲得しました。\nメールから受け取る事ができます。");
			}
			// The product's stock is updated. When the reply carries shop data, that data replaces
			// the cached shops and the list's products are rebuilt from the cached shop.
			GameDataCache.updateLaboProductStockCount( laboId, product.productId, result.stockCount );
			if( result.lList != null ){
				foreach( LaboData data in result.lList )
					GameDataCache.setLaboData( data );
				
				LaboData laboData = GameDataCache.getLaboShop( laboId );
				if( laboData != null )
					tradeList.ProductList = new List<LaboProduct>(laboData.productList);
			}
			tradeList.refresh(true);
		}
		else
		{
			// A null result only logs an error. selectProduct has already been cleared.
			RENTEVANDebug.LogError(" labo/start api result is error ");
			yield break;
		}
	}

}
