using UnityEngine;

/// <summary>
/// Base of the draw panels of one offer for a limited period (GachaBeginner, GachaEventTicket): its banner and
/// period, its pay button checked against what the player holds, and its info and offer buttons.
/// </summary>
public class GachaLimitedUIBase : GachaUIBase
{
	[SerializeField] private TextureLoader tLoader;
	[SerializeField] private UILabel limitTimeLabel;
	[SerializeField] private UIWidget table;

	protected GachaShopInfo info;

	/// <summary>
	/// The table's height plus a 30-unit margin, as the other panels.
	/// </summary>
	public override int Height { get { return table.height + 30; } }

	protected void setUp(GachaShopInfo info, ulong startTime, ulong endTime)
	{
		this.info = info;
		StartCoroutine(tLoader.WWWPNGTexture("bn/" + info.resource, false));
		limitTimeLabel.text = beginnerTimeValueForString(startTime, endTime);
	}

	protected void pay(int heldCount)
	{
		if (heldCount < info.price)
		{
			onShortageInfo(info);
		}
		else
		{
			gachaConfirmFunc(info, false, false);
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
