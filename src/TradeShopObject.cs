/*
 * Shows one trade shop's banner. loadResource loads the bundle at Trade/<resource>.ast, and Apply
 * then reads the texture from that path for the stored shop, so loading must come first. Clicking
 * stores the shop id in TradeScene.shopId for the trade scene to read.
 */
using UnityEngine;
using System.Collections;

public class TradeShopObject : MonoBehaviour
{
	private const string TRADE_BANNER_PATH = "Trade/";
	private TradeShop shop;

    [SerializeField]
	private UITexture banner;

    public ulong ShopId
    {
        get{return shop.shopId;}
    }
    public int SortNo
    {
        get{return shop.sortNo;}
    }

    public void SetTradeShop(TradeShop shop)
	{
		this.shop = shop;
	}

	public void Apply()
	{
		banner.mainTexture = AssetBundleManager.Instance.GetMainAsset(TRADE_BANNER_PATH + shop.resource + ".ast",typeof(Texture)) as Texture;
        banner.MakePixelPerfect();
	}

	public void onClickBtn()
	{
        TradeScene.shopId = shop.shopId;
	}

	public IEnumerator loadResource(string resource)
	{
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(TRADE_BANNER_PATH + resource + ".ast",typeof(Texture),true));
	}
}
