/*
 * Displays one purchasable shop entry. InitializeRealShopItem binds a ShopInfo and SaleItemInfo,
 * fills price, count, bonus and notice labels, and applies campaign art when the item has a
 * campaign. setAtlas sets the icon, and a campaign then replaces its sprite name. Height,
 * Correction and sortNo let the owning list order and stack entries, and onPushItem hands the
 * stored pair back through the delegate given at initialization.
 */
using UnityEngine;

public class RealShopItem : MonoBehaviour {

	private const string DEFAULT_BG = "sale_shopbar01";
	private const int CampaignSize = 200;
    private const int PRESENT_TEXT_AREA_SIZE = 24;

	/// <summary>
	/// onPushItemFunction。
	/// </summary>
	public delegate void onPushItemFunction(ShopInfo shopInfo, SaleItemInfo itemInfo);
	/// <summary>
	/// Set at initialization; onPushItem does nothing while it is null.
	/// </summary>
	private onPushItemFunction onPushItemFunc;

	#region member

	// 価格Label
	[SerializeField] private UILabel priceLabel;

	// 個数Label
	[SerializeField] private UILabel countLabel;

	// お知らせ文言表示領域

	// お知らせ用オブジェクト
	[SerializeField] private GameObject subTitleObject;

	// お知らせ文言
	[SerializeField] private UILabel subMessage;

	// アイテム画像取得用のアトラス
	[SerializeField] private UISprite iconSprite;

	// サブの個数Label
	[SerializeField] private UILabel subcountLabel;

	// 背景画像
	[SerializeField] private UISprite background;

	// キャンペーン時の文言
	[SerializeField] private UILabel campaignTitle;
	[SerializeField] private UILabel campaignBody;

	// アイテムインフォ
	private SaleItemInfo currentSaleItem = null;

	// ショップインファ
	private ShopInfo currentShopInfo = null;

	#endregion

	#region プロパティ
	public int Height
	{
		get{ return background.height; }
	}
	/// <summary>
	/// Vertical offset of the background within the entry, truncated to int, added by the list when
	/// stacking rows.
	/// </summary>
	public int Correction
	{
		get{ return (int)background.transform.localPosition.y; }
	}
	public int sortNo
	{
		get{ 
			// Entries without an item sort as 0.
			return currentSaleItem != null ? (currentSaleItem.sortNo) : 0;
		}
	}
	#endregion

	private void Awake()
	{
		priceLabel.text = string.Empty;
		countLabel.text = string.Empty;
		subMessage.text = string.Empty;
		subTitleObject.SetActive (false);
	}

	/// <summary>
	/// Inits the shop item.
	/// </summary>
	/// <param name="shopInfo">Shop info.</param>
	/// <param name="itemInfo">Sale item info.</param>
	/// <param name="func">Push item func.</param>
	/// <param name="uiAtlas">Background atlas.</param>
	public void InitializeRealShopItem(ShopInfo shopInfo,SaleItemInfo itemInfo,onPushItemFunction func, UIAtlas uiAtlas)
	{
		background.atlas = uiAtlas;
		background.spriteName = DEFAULT_BG;

		currentSaleItem = itemInfo;
		currentShopInfo = shopInfo;

		onPushItemFunc = func;

		priceLabel.text = "価格：￥ " + itemInfo.price.ToString();
		countLabel.text = itemInfo.count.ToString() + "個";

		// Only a positive subCount shows the breakdown, e.g. mainCount 10 and subCount 2 give
		// (10+おまけ2個).
		subcountLabel.text = itemInfo.subCount > 0 ? (
			"(" + itemInfo.mainCount +"+おまけ" + itemInfo.subCount + "個)")
				: string.Empty;

		// An empty name leaves the notice object hidden, as Awake set it.
		if (itemInfo.name != string.Empty)
		{
			subTitleObject.SetActive (true);
			subMessage.text = itemInfo.name;
		}

		if (itemInfo.Campaign != null) {
			campaignAreaCreate (itemInfo.Campaign);
		}
	}
	/// <summary>
	/// Sets the atlas.
	/// </summary>
	/// <param name="atlas">Atlas.</param>
	/// <param name="spriteName">Sprite name.</param>
	public void setAtlas(UIAtlas atlas, string spriteName)
	{
		// A missing icon sprite is skipped without error.
		if (iconSprite != null) {
			iconSprite.atlas = atlas;
			iconSprite.spriteName = spriteName;
			iconSprite.MakePixelPerfect ();
		}
	}

	/// <summary>
	/// アイテムが押された時の挙動。
	/// </summary>
	public void onPushItem()
	{
		RENTEVANDebug.Log("[RealShopItem]onPushItem");

		if(onPushItemFunc != null)
			onPushItemFunc(currentShopInfo,currentSaleItem);
	}

	private void campaignAreaCreate (ShopCampaignInfo info) {
		// The sprite name is looked up in whatever atlas setAtlas assigned.
		iconSprite.spriteName = info.res;
		iconSprite.MakePixelPerfect ();
		background.spriteName = info.res_bg;
		if (campaignTitle != null && campaignBody != null) {
			campaignTitle.text = info.title_text.Length > 0 ? info.title_text : string.Empty;
			campaignBody.text = info.body_text.Length > 0 ? info.body_text : string.Empty;
		}
	}
}
