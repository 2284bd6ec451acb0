using UnityEngine;

/// <summary>
/// Event ticket draw panel (shop type 13): a draw paid with the event's ticket item (pmndid).
/// </summary>
public class GachaEventTicket : GachaUIBase
{
	[SerializeField] private TextureLoader tLoader;
	[SerializeField] private UILabel ticketCountLabel;
	[SerializeField] private UILabel limitTimeLabel;

	private GachaShopInfo info;

	public void Initialize(GachaShopInfo info)
	{
		this.info = info;
		StartCoroutine(tLoader.WWWPNGTexture("bn/" + info.resource, false));
		ticketCountLabel.text = GameDataCache.getItemCountByItemList(info.pmndid) + "個所持";
		limitTimeLabel.text = beginnerTimeValueForString(info.start_time, info.end_time);
	}

	public void pushPayTicket()
	{
		if (GameDataCache.getItemCountByItemList(info.pmndid) < info.price)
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
