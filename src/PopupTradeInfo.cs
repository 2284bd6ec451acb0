/*
 * Runs a trade as a coroutine. Set stores the shop, trade, product and paired group and item id
 * arrays, and StartTrade posts them to trade/start under connection type 201. Mismatched arrays, a
 * missing result, or a result without card or used-item data show an error popup, clear
 * GameDataCache and return to the title. The inventory-over code instead asks the scene for its
 * own popup. On success the scene shows the result, and new cards and item counts are merged into
 * the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupTradeInfo : MonoBehaviour {

	/// <summary>
	/// Result code for a full character inventory, handled apart from the other failures.
	/// </summary>
	private const int CHARACTER_INVEMTRY_OVER = 10;

	[SerializeField] private TradeScene scene;

	private ulong shopId;
	private ulong tradeId;
	private ulong[] needGroupIdAry;
	private ulong[] itemIdAry;

	private TradeProdectItem productItem = new TradeProdectItem();

	public void Init () {
	}

	public void Set(ulong shopId,ulong tradeId, ulong[] needGroupIdAry, ulong[] itemIdAry,TradeProdectItem productItem) {
		this.shopId = shopId;
		this.tradeId = tradeId;
		this.needGroupIdAry = needGroupIdAry;
		this.itemIdAry = itemIdAry;
		this.productItem = productItem;
	}

	public IEnumerator StartTrade () {
		for (int i = 0; i < 3; i++) {
			Debug.Log("*********************************交換開始*********************************");
		}

		// The two arrays are read pairwise by index, so a length mismatch is treated as a failed
		// trade.
		if (needGroupIdAry.Length != itemIdAry.Length) {
			Debug.Log ("*********************************交換失敗*********************************");

			OverlayUIController.OpenPopup("通信エラー", "トレードに失敗しました。\nタイトルに戻ります。");

			GameDataCache.cleanAll ();
			while (OverlayUIController.checkPopupOpen ()) {
				yield return StartCoroutine (scene.OutAnim ());
			}
			scene.ChangeTitle ();
			yield break;
		}

		List<P_GET> pList = new List<P_GET> ();

		pList.Add (new P_GET (0, "tshopid", shopId.ToString()));
		pList.Add (new P_GET (0, "tradeid", tradeId.ToString()));
		pList.Add (new P_GET (0, "pgid", productItem.productGroupId.ToString()));
		pList.Add (new P_GET (0, "pid", productItem.productId.ToString()));
		for (int i = 0; i < itemIdAry.Length; i++)
		{
			// Each pair becomes a key with value 0, e.g. group 3 and item 12 give item_3_12.
			pList.Add (new P_GET (0, "item_" + needGroupIdAry[i] + "_" + itemIdAry[i], "0"));
		}

		ConnectorManager.getInstance.createConnectInstance<TradeResult>(201, "trade/start", pList);
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(201));

		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(201);

		TradeResult res = null;
		// If several finished connections exist, each is deleted but only the last result is kept.
		if (clist.Count > 0) {
			foreach (CONNECTION_DATA c in clist) {
				res = c.c.getResult<TradeResult> ();

				ConnectorManager.getInstance.deleteConnection (c);
			}
		}

		//失敗
		if (res == null) {
			Debug.Log ("*********************************交換失敗*********************************");

			OverlayUIController.OpenPopup("通信エラー", "トレードに失敗しました。\nタイトルに戻ります。");

			GameDataCache.cleanAll ();
			while (OverlayUIController.checkPopupOpen ()) {
				yield return StartCoroutine (scene.OutAnim ());
			}
			scene.ChangeTitle ();
			yield break;
		}
		else if (res.code == CHARACTER_INVEMTRY_OVER) {
			Debug.Log ("*********************************交換失敗*********************************");
			Debug.Log ("****************************" + CHARACTER_INVEMTRY_OVER + "****************************");

			scene.openPopupCharOver ();
			yield break;
		}
		//成功：対象のデータが無効
		else if (res.getCardList == null
				|| res.useItemInfo == null) {
			Debug.Log ("*********************************交換失敗*********************************");

			OverlayUIController.OpenPopup("通信エラー", "トレードに失敗しました。\nタイトルに戻ります。");

			GameDataCache.cleanAll ();
			while (OverlayUIController.checkPopupOpen ()) {
				yield return StartCoroutine (scene.OutAnim ());
			}
			scene.ChangeTitle ();
			yield break;
		}

		//成功：対象のデータを格納
		scene.openTradeSuccessPopup (res);

		// Each card is added to the inventory under its instanceId, and registered in the picture
		// book if its manageId is not there yet.
		foreach (MenuCardParam card in res.getCardList){
			GameDataCache.cardInventorySlots.Add (card.instanceId, card);

			if(!GameDataCache.isCardDataInPictureBook(card.manageId)){
				GameDataCache.setPictureData(card.createPictureBookCard(0));
			}
		}

		foreach (TradeUseItemInfo useItem in res.useItemInfo)
		{
			// The cache is adjusted by the difference, e.g. oldCount 5 and newCount 2 apply -3.
			GameDataCache.updateItemCountByItemList(useItem.itemId, useItem.newCount - useItem.oldCount);
		}
			
		for (int i = 0; i < 3; i++) {
			Debug.Log("*********************************交換終了*********************************");
		}
	}


}
