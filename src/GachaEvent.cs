using UnityEngine;

/// <summary>
/// Event draw panel (shop types 7 and 8). The entries of one gacha_group share a panel: the
/// single draw on the left button, the multi draw (buy_count above 1) on the right.
/// </summary>
public class GachaEvent : GachaUIBase
{
	[SerializeField] private TextureLoader tLoader;
	[SerializeField] private UIWidget table;
	[SerializeField] private GameObject singleButton;
	[SerializeField] private GameObject multiButton;
	[SerializeField] private UILabel singlePriceLabel;
	[SerializeField] private UILabel multiPriceLabel;
	[SerializeField] private UILabel limitTimeLabel;

	private GachaShopInfo singleInfo;
	private GachaShopInfo multiInfo;
	private int gachaGroup;

	public int GachaGroup { get { return gachaGroup; } }

	/// <summary>
	/// The table's height plus a 30-unit margin, as the other panels.
	/// </summary>
	public override int Height { get { return table.height + 30; } }

	public void Initialize(GachaShopInfo info)
	{
		gachaGroup = info.gacha_group;
		singleInfo = null;
		multiInfo = null;
		StartCoroutine(tLoader.WWWPNGTexture("bn/" + info.resource, false));
		limitTimeLabel.text = beginnerTimeValueForString(info.start_time, info.end_time);
		setUp(info);
	}

	public void setUp(GachaShopInfo info)
	{
		if (info.buy_count > 1)
		{
			multiInfo = info;
			multiPriceLabel.text = info.price + "個";
		}
		else
		{
			singleInfo = info;
			singlePriceLabel.text = info.price + "個";
		}
		singleButton.SetActive(singleInfo != null);
		multiButton.SetActive(multiInfo != null);
	}

	private void pushPay(GachaShopInfo info, bool isMulti)
	{
		if (info == null)
		{
			return;
		}
		if (GameDataCache.getStoneNum() < info.price)
		{
			onShortageInfo(info);
		}
		else
		{
			gachaConfirmFunc(info, isMulti, false);
		}
	}

	public void pushPaySingle()
	{
		pushPay(singleInfo, false);
	}

	public void pushPayMulti()
	{
		pushPay(multiInfo, false);
	}

	public void onPushGachaInfo()
	{
		pushGachaInfo(singleInfo ?? multiInfo);
	}

	public void onPushGachaOffer()
	{
		pushGachaOffer(singleInfo ?? multiInfo);
	}
}
