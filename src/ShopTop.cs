/*
 * Builds a horizontal row of trade shop buttons from GameDataCache.TradeShopList and shows
 * campaign title and time-limit banners for the current shop. initialize hides both banners,
 * applies the campaign settings, rebuilds the buttons, then re-initializes the scroll guide one
 * frame later. Buttons are clones of a hidden template, placed side by side; Next and Prev move
 * the guide with wrap-around, and Update keeps the arrow visibility in step with the guide's
 * index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopTop : MonoBehaviour {
	[SerializeField] GameObject titleObject;
	[SerializeField] UILabel campaignTitleText;
	[SerializeField] GameObject timelimitObject;
	[SerializeField] UILabel timeLimitText;
	/// <summary>
	/// Close time of the shop's sale, used to work out the remaining seconds.
	/// </summary>
	long closeTime;

	[SerializeField] ShopInfo currentInfo;

	[SerializeField] UIScrollView tradeScrollView;
	[SerializeField] TradeShopObject tradeBtn;
	[SerializeField] DeckEdit_ScrollGuide	guide;

	/// <summary>
	/// When more than this many days remain, the time-limit banner is hidden.
	/// </summary>
	int DrawLimitDAY = 60;

	[SerializeField] GameObject arrows;

	List<TradeShopObject> btnList = new List<TradeShopObject>();

	/// <summary>
	/// Horizontal gap between buttons; each button sits TRADE_BTN_WIDTH + TRADE_BTN_MARGIN further
	/// right than the last.
	/// </summary>
	[SerializeField]
	public int TRADE_BTN_MARGIN = 50;
	[SerializeField]
	public int TRADE_BTN_WIDTH = 450;

	public IEnumerator initialize(ShopInfo info) {
		
		currentInfo = info;

		titleObject.SetActive(false);
		timelimitObject.SetActive(false);

		campaignSetting(info);
		yield return StartCoroutine(InitTradeBtn());

		guide.removePointObject ();
		// Waits one frame between clearing the guide's points and initializing it. The guide count
		// is the number of outer TradeShopList entries, not the number of buttons built.
		yield return null;
		guide.Initialize (0, GameDataCache.TradeShopList.Values.Count);
	}

	/// <summary>
	/// The title needs non-empty campaign text and at least one sale item. The time limit needs
	/// ShopType of at least 2 and sale items, and is shown only when setLimitTimeLabel accepts the
	/// remaining time.
	/// </summary>
	public void campaignSetting(ShopInfo info)
	{
		if(info != null)
		{
			if (info.CampaignText.Length > 0 && info.saleItemList != null && info.saleItemList.Length > 0)
			{
				titleObject.SetActive(true);
				
				campaignTitleText.text = info.CampaignText;
			}

			if(info.ShopType >= 2 && info.saleItemList != null && info.saleItemList.Length > 0 )
			{
				closeTime = info.CloseTime;
				timelimitObject.SetActive(setLimitTimeLabel(closeTime - UnixTime.getUnixTime(System.DateTime.Now)));
			}
		}
	}

	/// <summary>
	/// Clones from the previous build are destroyed first, so calling this again does not stack
	/// buttons. The guide and arrows are shown only when there is more than one entry.
	/// </summary>
	IEnumerator InitTradeBtn() {
		foreach(TradeShopObject obj in btnList) {
			Destroy(obj.gameObject);
		}
		btnList.Clear();

		tradeBtn.gameObject.SetActive(false);

		if (GameDataCache.TradeShopList.Count > 0) {
			if (GameDataCache.TradeShopList.Count == 1) {
				guide.gameObject.SetActive(false);
				arrows.SetActive (false);
			}
			else {
				guide.gameObject.SetActive(true);
				arrows.SetActive (true);
			}

			List<TradeShop> shopList = new List<TradeShop>();
			// Flattens the nested dictionaries and keeps only shops that pass IsTradeShopNormal.
			foreach(Dictionary<ulong,TradeShop> shopData in GameDataCache.TradeShopList.Values) {
				foreach(TradeShop shop in shopData.Values) {
					if(IsTradeShopNormal(shop))
					{
						shopList.Add(shop);
				}
			}
			}
			// With no usable shop, the routine ends here without resetting the scroll position.
			if(shopList.Count <= 0) //通常ラボに交換品が一つもなかったら処理
				yield break;
			
			
			// ソート
			shopList.Sort(sortAlgorithm);

			int i = 0;
			foreach(TradeShop shop in shopList)
			{
				GameObject obj = Instantiate(tradeBtn.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
				obj.SetActive(true);
				// With the default sizes, the third button (i = 2) is placed at x = (450 + 50) * 2
				// = 1000.
				Vector3 nPos = new Vector3((TRADE_BTN_WIDTH + TRADE_BTN_MARGIN) * i, 0, 0);
				i++;
				obj.transform.parent = tradeScrollView.transform.FindChild("Grid").transform;
				obj.transform.localPosition = nPos;
				obj.transform.localScale = Vector3.one;
				TradeShopObject tshop = obj.GetComponent<TradeShopObject>();
				// The shop's resource must finish loading before SetTradeShop and Apply draw it.
				yield return StartCoroutine(tshop.loadResource(shop.resource));
				tshop.SetTradeShop(shop);
				tshop.Apply();

				btnList.Add(tshop);
			}
		} else {
			guide.gameObject.SetActive(false);
			arrows.SetActive (false);
		}
		tradeScrollView.ResetPosition();

	}
	/// <summary>
	/// Orders by sortNo descending; ties go to the lower shopId first.
	/// </summary>
	int sortAlgorithm(TradeShop obj1, TradeShop obj2) {

		// 比較を繰り返す
		int ret = SummarySortAlgorithm.sortEvaluation(obj1.sortNo, obj2.sortNo, SummarySortAlgorithm.OrderType.Descending);

		if(ret == 0)
			ret = SummarySortAlgorithm.sortEvaluation(obj1.shopId, obj2.shopId, SummarySortAlgorithm.OrderType.Ascending);

		return ret;
	}

	/// <summary>
	/// Rejects a shop if any trade entry has a null or empty needList or productList. A shop with
	/// no entries counts as normal.
	/// </summary>
	bool IsTradeShopNormal (TradeShop shop) {
		bool ret = true;
		foreach(TradeInfo info in shop.info) {
			if(ret == false)
				break;
			
			if (info.needList == null) {
				ret = false;
			}
			if (info.productList == null) {
				ret = false;
			}
			
			if (info.needList != null && info.needList.Length == 0) {
				ret = false;
			}
			if (info.productList != null && info.productList.Length == 0) {
				ret = false;
			}
		}

		return ret;
	}

	void Update()
	{
		UpdateArrows();
	}

	/// <summary>
	/// Shows the largest whole unit left. For example, 90000 s gives day 1, so "1日"; 7200 s gives
	/// hour 2. hour is total hours, but it is only reached when day is 0, so it stays below 24.
	/// Zero or negative time returns false. More than DrawLimitDAY days also returns false, even
	/// though the text was set.
	/// </summary>
	bool setLimitTimeLabel(long time)
	{
		bool ret = true;
		int day = (int)(time / 86400L);
		int hour = (int)(time / 3600L);
		int min = (int)((time % 3600L) / 60L);
		int sec = (int)(time % 60L);

		if(day >= 1)
		{
			timeLimitText.text = "残り" + day + "日";
		}else if(hour >= 1)
		{
			timeLimitText.text = "残り" + hour + "時間";
		}else if(min >= 1)
		{
			timeLimitText.text = "残り" + min + "分";
		}else if(sec >= 1)
		{
			timeLimitText.text = "残り" + sec + "秒";
		}else
		{
			ret = false;
		}

		if (DrawLimitDAY < day) {
			ret = false;
		}

		return ret;
	}

	
	/// <summary>
	/// From the last index it wraps to 0; otherwise it moves one step right.
	/// </summary>
	public void Next()
	{
		if (GameDataCache.TradeShopList.Values.Count < 0) {
			return;
		}
		if (guide.SelectIndex == GameDataCache.TradeShopList.Values.Count - 1) {
			guide.SetSelectIndex (0);
        }
        else {
			guide.onShift (+1);
        }
	}
	
	/// <summary>
	/// From index 0 it wraps to the last entry; otherwise it moves one step left.
	/// </summary>
	public void Prev()
	{
		if (GameDataCache.TradeShopList.Values.Count < 0) {
			return;
		}
		if (guide.SelectIndex == 0) {
			guide.SetSelectIndex (GameDataCache.TradeShopList.Values.Count - 1);
		} else {
			guide.onShift (-1);
		}
	}

	/// <summary>
	/// Runs every frame. Both arrows are shown first, then the left one is hidden at the first
	/// index and the right one at LimitIndex - 1.
	/// </summary>
	public void UpdateArrows ()
	{
		if (arrows.activeSelf)
		{
			GameObject LeftObject = arrows.transform.FindChild("Left").gameObject;
			GameObject RightObject = arrows.transform.FindChild("Right").gameObject;

			if (LeftObject != null)
			{
				LeftObject.SetActive(true);
			}

			if (RightObject != null)
			{
				RightObject.SetActive(true);
			}

			if (guide.SelectIndex <= 0)
			{
				if (LeftObject != null)
				{
					LeftObject.SetActive(false);
				}
				
				if (RightObject != null)
				{
					RightObject.SetActive(true);
				}
			}
			else if (guide.SelectIndex >= guide.LimitIndex - 1)
			{
				if (RightObject != null)
				{
					RightObject.SetActive(false);
				}
				
				if (LeftObject != null)
				{
					LeftObject.SetActive(true);
				}
			}
		}
	}
}
