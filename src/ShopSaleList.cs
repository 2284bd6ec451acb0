/*
 * Builds the scrollable shop list. createShopList instantiates a RealShopItem per sale item of the
 * category-1 shops, using the campaign prefab when the campaign body text is non-empty, then sorts
 * by sortNo, waits a frame and stacks them downward. A store pricing notice goes below the last
 * entry. Presses reach onPushItemParent, which forwards them to the callback given to
 * createShopList; cleanup destroys every entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopSaleList : MonoBehaviour {

	//アイテムの情報デリゲート
	public delegate void onPushItemFunction(ShopInfo shopinfo,SaleItemInfo info);
	private onPushItemFunction onPushItemFunc;

	//オブジェクト情報
	[SerializeField] private GameObject shopItemParent;

	/// <summary>
	/// Replaced by the loader passed to createShopList, which supplies each entry's icon atlas.
	/// </summary>
	[SerializeField] private ItemAtlasLoader itemAtlasLoader;

	// 購入文言を表示するオブジェクト
	[SerializeField] private GameObject saleMessageObject;
	[SerializeField] private UILabel saleMessage;

	[SerializeField] private UIScrollView sView;

	// オーバーレイタッチ防止用にStartを読ませない
	private bool isSetup = false;
	//ショップインフォを格納する。
	private ShopInfo currentShopInfo = null;
	public ShopInfo currentShop
	{
		get { return currentShopInfo; }
	}

	//お品書きの情報
	private List<RealShopItem> shopItemList = new List<RealShopItem>();

	private void Awake()
	{
		// 購入してねと言う文言
		saleMessageObject.SetActive (false);	
	}

	/// <summary>
	/// Creates the shop list.
	/// </summary>
	/// <param name="func">Func.</param>
	/// <param name="parentLoader">Parent loader.</param>
	/// <param name="uiAtlas">Background atlas.</param>
	public IEnumerator createShopList(onPushItemFunction func,ItemAtlasLoader parentLoader, UIAtlas uiAtlas)
	{
		//アトラス取得用処理
		itemAtlasLoader = parentLoader;

		//送られて来た購入処理関数を格納する
		onPushItemFunc = func;

		//デバッグ用
		int index = 0;

		//購入情報格納用
		List<ShopInfo> infolist = GameDataCache.getShopByCategoryArray(1, true, true);
		//合計高さ取得用
		int totalHeight = 0;
		if(infolist != null)
		{
			foreach(ShopInfo info in infolist)
			{
				// Shops without a sale list add no entries.
				if(info.saleItemList == null)
					continue;
				
				foreach(SaleItemInfo saleitem in info.saleItemList)
				{
					GameObject obj = null;

					if (saleitem.Campaign != null && saleitem.Campaign.body_text.Length > 0) {
						obj = (GameObject)Instantiate (Resources.Load ("Shop/Prefabs/CampaignShopItem", typeof(GameObject)));
					} else {
						obj = (GameObject)Instantiate (Resources.Load ("Shop/Prefabs/shopItem", typeof(GameObject)));
					}
					RealShopItem item = obj.GetComponent (typeof(RealShopItem)) as RealShopItem;
					item.setAtlas (itemAtlasLoader.getAtlas ("ItemAtlas"), "item03_default");
					// Entries report to onPushItemParent, which forwards to the stored callback
					// only if it is set.
					item.InitializeRealShopItem (info, saleitem, onPushItemParent, uiAtlas);
					obj.transform.parent = shopItemParent.transform;
					obj.transform.localScale = Vector3.one;
					shopItemList.Add (item);
					index++;
				}
			}
		}

		//高さ取得用
		totalHeight = 0;
		int lastHeight = 0;
		// 並び順を変更するためにソートをかける
		shopItemList.Sort((RealShopItem a, RealShopItem b) => { return a.sortNo.CompareTo(b.sortNo); });

		yield return null;

		//ショップアイテムを並べなおす。
		foreach(RealShopItem item in shopItemList)
		{
			// 幅指定いらない
			float px = 0;

			//今の高さ + アイテムの全体高さ + もらったオフセット + 上下作動分のオフセット
			int margin = 10;
			// Each step adds half this row, half the previous row, Correction and a 10 margin:
			// rows of height 100 and 80 with Correction 0 give centers at -60 and -160.
			totalHeight += item.Height/2 + lastHeight + item.Correction +margin;
			float py = - totalHeight  ;
			lastHeight = item.Height/2;
			item.gameObject.transform.localPosition = new Vector3(px,py,0);
		}

		// ショップ用購入してね文言obj表示
		saleMessageObject.SetActive (true);
		// Placed half a row below the last entry's center at x 28, e.g. -160 - 40 = -200 in the
		// example above.
		saleMessageObject.transform.localPosition = new Vector3 (28,-totalHeight - lastHeight,0) ;

		if (saleMessage != null ) {
			saleMessage.text = "GooglePlayにおけるアイテム販売価格は、"
				+ "\nGooglePlay側が決定した独自の為替レートに"
				+ "\nより決定されます。"
				+ "\nGooglePlay側の価格設定の変更により"
				+ "\n「家電石」の販売価格に変更が生じた場合、"
				+ "\n当社では、お知らせやサポートへの対応を"
				+ "\n致しかねる場合がございます。"
				+ "\nあらかじめご了承ください。";
		}

		if (sView != null) {
			sView.ResetPosition ();
		}

		// Set only once the whole layout is done.
		isSetup = true;
	}

	/// <summary>
	/// 親クラスへのアイテムが押された時の挙動。
	/// </summary>
	/// <param name="shopInfo">Shop info.</param>
	/// <param name="itemInfo">Sale item info.</param>
	public void onPushItemParent(ShopInfo shopInfo,SaleItemInfo itemInfo)
	{
		RENTEVANDebug.Log("[ShopSaleList] onPushItemParent");

		if(onPushItemFunc != null)
			onPushItemFunc(shopInfo, itemInfo);
	}

	//登録したショップアイテムを破棄する
	public void cleanup()
	{
		foreach (RealShopItem data in shopItemList) 
		{
			// The list is cleared after the loop so it keeps no references to destroyed objects.
			Destroy (data.gameObject);
		}

		shopItemList.Clear();
	}
}
