/*
 * Shows the point gacha panel and routes its buttons. Awake fills the labels with zeroed
 * placeholders. Initialize then reads the shop infos of type 5 and 6 and the player's gpoint. When
 * a type 6 entry exists, the normal button is shown with its explanation; otherwise the point
 * button is shown with single and multi prices. The push methods reread the shop info, check the
 * points and hand off to the base class's shortage or confirm callbacks, or start lFunc for the
 * normal button.
 */
using UnityEngine;

public class GachaPoint : GachaUIBase
{
	[SerializeField]
	private GameObject normalButton;

	[SerializeField]
	private GameObject pointButton;

	[SerializeField]
	private GameObject numberObj;

	[SerializeField]
	private UILabel countLabel;

	[SerializeField]
	private UILabel payItemCountLabelLeft;

	[SerializeField]
	private UILabel payItemCountLabelRight;

	[SerializeField]
	private UILabel myPointCountLabel;

	[SerializeField]
	private UILabel gachaMessageLabel;

	[SerializeField]
	private UISprite gachaCountIconLeft;

	[SerializeField]
	private UISprite gachaCountIconRight;

	public GameObject NormalButton
	{
		get
		{
			return normalButton;
		}
	}

	private void Awake()
	{
		normalButton.SetActive(true);
		pointButton.SetActive(false);
		numberObj.SetActive(true);
		countLabel.text = string.Empty + 0;
		payItemCountLabelLeft.text = "0pt";
		payItemCountLabelRight.text = "0pt";
		myPointCountLabel.text = "所持がチャポイント：" + 0 + "pt";
		gachaCountIconLeft.spriteName = "text_" + 3;
		gachaCountIconRight.spriteName = "text_" + 8;
		gachaMessageLabel.text = string.Empty;
	}

	public void Initialize()
	{
		GachaShopInfo pointInfo = GameDataCache.getShopInfoByType(5);
		GachaShopInfo normalInfo = GameDataCache.getShopInfoByType(6);
		if (pointInfo == null)
		{
			return;
		}
		// Counts how many single draws the points cover, by integer division: 250 points at price
		// 100 gives 2.
		int affordable = GameDataCache.GUserStatus.gpoint / pointInfo.price;
		if (normalInfo != null)
		{
			normalButton.SetActive(true);
			pointButton.SetActive(false);
			numberObj.SetActive(true);
			if (pointInfo != null)
			{
				myPointCountLabel.text = "所持" + pointInfo.itemName + "：" + GameDataCache.GUserStatus.gpoint + "pt";
				countLabel.text = string.Empty + affordable;
			}
			gachaMessageLabel.text = normalInfo.explanation;
		}
		else
		{
			if (pointInfo == null)
			{
				return;
			}
			// The multi draw is capped at multi_count. With 2 affordable and multi_count 10,
			// multiCount is 2, so the right label reads 200pt and the icon is text_2. With 0
			// affordable it falls back to one draw's price and text_1.
			int multiCount = ((affordable <= pointInfo.multi_count) ? affordable : pointInfo.multi_count);
			normalButton.SetActive(false);
			pointButton.SetActive(true);
			numberObj.SetActive(true);
			payItemCountLabelLeft.text = pointInfo.price + "pt";
			if (multiCount > 0)
			{
				payItemCountLabelRight.text = pointInfo.price * multiCount + "pt";
			}
			else
			{
				payItemCountLabelRight.text = pointInfo.price + "pt";
			}
			myPointCountLabel.text = "所持" + pointInfo.itemName + "：" + GameDataCache.GUserStatus.gpoint + "pt";
			gachaCountIconLeft.spriteName = "text_" + pointInfo.buy_count;
			countLabel.text = string.Empty + affordable;
			if (multiCount > 0)
			{
				gachaCountIconRight.spriteName = "text_" + multiCount;
			}
			else
			{
				gachaCountIconRight.spriteName = "text_1";
			}
			gachaMessageLabel.text = pointInfo.explanation;
		}
	}

	public void pushPointSingle()
	{
		GachaShopInfo pointInfo = GameDataCache.getShopInfoByType(5);
		if (pointInfo != null)
		{
			// A single draw needs at least one price's worth of points.
			if (GameDataCache.GUserStatus.gpoint < pointInfo.price)
			{
				shortageMoneyFunc(pointInfo);
			}
			else
			{
				gachaConfirmFunc(pointInfo, false, false);
			}
		}
	}

	public void pushPointMulti()
	{
		GachaShopInfo pointInfo = GameDataCache.getShopInfoByType(5);
		if (pointInfo != null)
		{
			int affordable = GameDataCache.GUserStatus.gpoint / pointInfo.price;
			// The multi draw goes ahead whenever at least one draw is affordable, even if that is
			// fewer than multi_count.
			if (affordable <= 0)
			{
				shortageMoneyFunc(pointInfo);
			}
			else
			{
				gachaConfirmFunc(pointInfo, true, false);
			}
		}
	}

	public void pushNormal()
	{
		MBEDebug.Log("pushNormal");
		GachaShopInfo normalInfo = GameDataCache.getShopInfoByType(6);
		if (normalInfo != null)
		{
			// The normal draw checks no points here; lFunc receives the type 6 info.
			StartCoroutine(lFunc(normalInfo, false));
		}
	}
}
