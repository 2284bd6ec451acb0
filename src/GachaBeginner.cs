using UnityEngine;

/// <summary>
/// Beginner draw panel (shop type 3): one paid draw offered for a limited period.
/// </summary>
public class GachaBeginner : GachaLimitedUIBase
{
	[SerializeField] private UILabel priceLabel;

	public void Initialize(GachaShopInfo info)
	{
		setUp(info, info.beginner_start_time, info.beginner_end_time);
		priceLabel.text = info.price + "個";
	}

	public void pushPay()
	{
		pay(GameDataCache.getStoneNum());
	}
}
