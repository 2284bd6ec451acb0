using UnityEngine;

/// <summary>
/// Draw-point panel. Shop type 5 is the point draw and type 6 the normal draw; when type 6 exists,
/// only the normal button shows.
/// </summary>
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

	/// <summary>
	/// Placeholder values shown until Initialize runs with shop data.
	/// </summary>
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
		GachaShopInfo shopInfoByType = GameDataCache.getShopInfoByType(5);
		GachaShopInfo shopInfoByType2 = GameDataCache.getShopInfoByType(6);
		if (shopInfoByType == null)
		{
			return;
		}
		// Whole draws affordable, rounded down: 250 points at price 100 gives 2.
		int num = GameDataCache.GUserStatus.gpoint / shopInfoByType.price;
		// With a normal draw on offer, the point buttons stay hidden and the message comes from
		// the type 6 entry.
		if (shopInfoByType2 != null)
		{
			normalButton.SetActive(true);
			pointButton.SetActive(false);
			numberObj.SetActive(true);
			if (shopInfoByType != null)
			{
				myPointCountLabel.text = "所持" + shopInfoByType.itemName + "：" + GameDataCache.GUserStatus.gpoint + "pt";
				countLabel.text = string.Empty + num;
			}
			gachaMessageLabel.text = shopInfoByType2.explanation;
		}
		else
		{
			if (shopInfoByType == null)
			{
				return;
			}
			// The multi-draw count is capped by multi_count: 7 affordable with a multi_count of 5
			// gives 5.
			int num2 = ((num <= shopInfoByType.multi_count) ? num : shopInfoByType.multi_count);
			normalButton.SetActive(false);
			pointButton.SetActive(true);
			numberObj.SetActive(true);
			payItemCountLabelLeft.text = shopInfoByType.price + "pt";
			// When nothing is affordable, the right button still shows a single-draw price and a
			// count of 1.
			if (num2 > 0)
			{
				payItemCountLabelRight.text = shopInfoByType.price * num2 + "pt";
			}
			else
			{
				payItemCountLabelRight.text = shopInfoByType.price + "pt";
			}
			myPointCountLabel.text = "所持" + shopInfoByType.itemName + "：" + GameDataCache.GUserStatus.gpoint + "pt";
			gachaCountIconLeft.spriteName = "text_" + shopInfoByType.buy_count;
			countLabel.text = string.Empty + num;
			if (num2 > 0)
			{
				gachaCountIconRight.spriteName = "text_" + num2;
			}
			else
			{
				gachaCountIconRight.spriteName = "text_1";
			}
			gachaMessageLabel.text = shopInfoByType.explanation;
		}
	}

	public void pushPointSingle()
	{
		GachaShopInfo shopInfoByType = GameDataCache.getShopInfoByType(5);
		if (shopInfoByType != null)
		{
			if (GameDataCache.GUserStatus.gpoint < shopInfoByType.price)
			{
				shortageMoneyFunc(shopInfoByType);
			}
			else
			{
				gachaConfirmFunc(shopInfoByType, false, false);
			}
		}
	}

	/// <summary>
	/// A multi draw needs at least one affordable draw; how many are drawn is left to the confirm
	/// step.
	/// </summary>
	public void pushPointMulti()
	{
		GachaShopInfo shopInfoByType = GameDataCache.getShopInfoByType(5);
		if (shopInfoByType != null)
		{
			int num = GameDataCache.GUserStatus.gpoint / shopInfoByType.price;
			if (num <= 0)
			{
				shortageMoneyFunc(shopInfoByType);
			}
			else
			{
				gachaConfirmFunc(shopInfoByType, true, false);
			}
		}
	}

	public void pushNormal()
	{
		MBEDebug.Log("pushNormal");
		GachaShopInfo shopInfoByType = GameDataCache.getShopInfoByType(6);
		if (shopInfoByType != null)
		{
			StartCoroutine(lFunc(shopInfoByType, false));
		}
	}
}
