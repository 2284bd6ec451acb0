using UnityEngine;

/// <summary>
/// Event ticket draw panel (shop type 13): a draw paid with the event's ticket item (pmndid).
/// </summary>
public class GachaEventTicket : GachaLimitedUIBase
{
	[SerializeField] private UILabel ticketCountLabel;

	public void Initialize(GachaShopInfo info)
	{
		setUp(info, info.start_time, info.end_time);
		ticketCountLabel.text = GameDataCache.getItemCountByItemList(info.pmndid) + "個所持";
	}

	public void pushPayTicket()
	{
		pay(GameDataCache.getItemCountByItemList(info.pmndid));
	}
}
