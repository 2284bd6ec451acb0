using UnityEngine;

/// <summary>
/// Beginner draw panel (shop type 3): one paid draw offered for a limited period.
/// </summary>
public class GachaBeginner : GachaUIBase
{
	[SerializeField] private TextureLoader tLoader;
	[SerializeField] private UILabel priceLabel;
	[SerializeField] private UILabel limitTimeLabel;

	private GachaShopInfo info;

	public void Initialize(GachaShopInfo info)
	{
		this.info = info;
		StartCoroutine(tLoader.WWWPNGTexture("bn/" + info.resource, false));
		priceLabel.text = info.price + "個";
		limitTimeLabel.text = beginnerTimeValueForString(info.beginner_start_time, info.beginner_end_time);
	}

	public void pushPay()
	{
		if (GameDataCache.getStoneNum() < info.price)
		{
			onShortageInfo(info);
		}
		else
		{
			gachaConfirmFunc(info, info.buy_count > 1, false);
		}
	}

	public void onPushGachaInfo()
	{
		pushGachaInfo(info);
	}

	public void onPushGachaOffer()
	{
		pushGachaOffer(info);
	}
}
