/*
 * Drives the paid gacha button panel. It chooses between a ticket draw and stone-priced single and
 * multi draws from the shop entries in GameDataCache, lays out one or two buttons, and switches
 * between a normal table and a limited-period beginner table. Height reports whichever table
 * changeIsBegginer left active, so it tracks the last Initialize. Press handlers look the entry up
 * again when pressed, compare stones or tickets with its price, and call either onShortageInfo or
 * gachaConfirmFunc.
 */
using UnityEngine;

public class GachaPay : GachaUIBase
{
	[SerializeField]
	private TextureLoader tLoader;	
	[SerializeField]
	private GameObject ticketButton;
	[SerializeField]
	private GameObject payButton;
	[SerializeField]
	private UILabel payItemCountLabelLeft;
	[SerializeField]
	private UILabel payItemCountLabelRight;
	[SerializeField]
	private UILabel payItemCountLabelTicket;
	[SerializeField]
	private UISprite gachaCountIconLeft;
	[SerializeField]
	private UISprite gachaCountIconRight;
	[SerializeField]
	private UIWidget normalTable;
	[SerializeField]
	private UIWidget begginerTable;
	[SerializeField]
	private UILabel beginnerLimitTime;
	[SerializeField]
	private GameObject oneButton;
	[SerializeField]
	private GameObject multiButton;

	// チュートリアル中か
	private bool	isTutorial = false;

	private readonly Vector3 RightButtonPos = new Vector3(135.0f, -40.0f);
	private readonly Vector3 LeftButtonPos  = new Vector3(-135.0f, -40.0f);
	private readonly Vector3 centerButtonPos  = new Vector3(0.0f, -40.0f);

	/// <summary>
	/// Returns the active table's height plus a margin of 30, or 0 when neither table is active.
	/// Only changeIsBegginer toggles the tables in this class.
	/// </summary>
	public override int Height 
	{
		get 
		{
			int margin = 0;
			if (normalTable.gameObject.activeSelf) {
				margin = normalTable.height + 30;
			} else if (begginerTable.gameObject.activeSelf) {
				margin = begginerTable.height + 30;
			}
			return margin;
		}
	}

	/// <summary>
	/// Puts placeholder labels in place and hides both action buttons until Initialize picks one.
	/// Calling changeIsBegginer with no info selects the normal table.
	/// </summary>
	void Awake()
	{
		ticketButton.SetActive(false);
		payButton.SetActive(false);
		payItemCountLabelLeft.text 		= "0個";
		payItemCountLabelRight.text		= "0個";
		payItemCountLabelTicket.text 	= "0個所持";
		gachaCountIconLeft.spriteName 	= "btn_raretext_1";
		gachaCountIconRight.spriteName 	= "btn_raretext_1";
		
		oneButton.SetActive(true);
		multiButton.SetActive(true);
		changeIsBegginer();
	}

	/// <summary>
	/// The ticket button wins only when a TICKET entry exists, the player owns at least one of its
	/// item, and hiddenTicket is false. Otherwise the banner comes from PAY_ONCE, or from PAY_MULTI
	/// when PAY_ONCE is absent. With both pay entries the buttons sit at x -135 and 135; with one
	/// entry, that button is centred at 0. If neither entry exists, the buttons and tables keep
	/// their previous state.
	/// </summary>
	public void Initialize(bool hiddenTicket = false)
	{
		GachaShopInfo ticketInfo = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.TICKET);
		int itemNum = 0;
		if (ticketInfo != null)
		{
			itemNum = GameDataCache.getItemCountByItemList(ticketInfo.pmndid);
		}
		
		if (ticketInfo != null && itemNum > 0 && !hiddenTicket)
		{
			// チケットで引くガチャが存在、アイテム所持数も１以上
			StartCoroutine(tLoader.WWWPNGTexture("bn/" + ticketInfo.resource, false));
			ticketButton.SetActive(true);
			payButton.SetActive(false);
			payItemCountLabelTicket.text = itemNum + "個所持";
		}
		else
		{
			// チケットガチャなし、もしくはアイテム所持数が0
			ticketButton.SetActive(false);
			payButton.SetActive(true);
			GachaShopInfo payLeftInfo = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_ONCE);
			GachaShopInfo payRightInfo = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_MULTI);
			
			if (payLeftInfo != null)
			{
				StartCoroutine(tLoader.WWWPNGTexture("bn/" + payLeftInfo.resource, false));
			}
			else if (payRightInfo != null)
			{
				StartCoroutine(tLoader.WWWPNGTexture("bn/" + payRightInfo.resource, false));
			}
			
			if (payLeftInfo != null && payRightInfo != null)
			{
				// 左右
				gachaCountIconLeft.spriteName = "btn_raretext_" + payLeftInfo.buy_count;
				gachaCountIconRight.spriteName = "btn_raretext_" + payRightInfo.buy_count;
				payItemCountLabelLeft.text = payLeftInfo.price + "個";
				payItemCountLabelRight.text = payRightInfo.price + "個";
				
				oneButton.SetActive(true);
				oneButton.transform.localPosition = LeftButtonPos;
				multiButton.SetActive(true);
				multiButton.transform.localPosition = RightButtonPos;
				changeIsBegginer(payLeftInfo);
			}
			else if (payLeftInfo != null)
			{
				// 左のみ
				gachaCountIconLeft.spriteName = "btn_raretext_" + payLeftInfo.buy_count;
				payItemCountLabelLeft.text = payLeftInfo.price + "個";
				
				oneButton.SetActive(true);
				oneButton.transform.localPosition = centerButtonPos;
				multiButton.SetActive(false);
				changeIsBegginer(payLeftInfo);
			}
			else if (payRightInfo != null)
			{
				// 右のみ
				gachaCountIconRight.spriteName = "btn_raretext_" + payRightInfo.buy_count;
				payItemCountLabelRight.text = payRightInfo.price + "個";
				
				oneButton.SetActive(false);
				multiButton.SetActive(true);
				multiButton.transform.localPosition = centerButtonPos;
				changeIsBegginer(payRightInfo);
			}
		}
	}

	/// <summary>
	/// topInfo supplies only the banner and is dereferenced without a check, so it must not be
	/// null. The button layout follows the same rules as the other overload, except that when both
	/// infos are null defaultInfo is applied.
	/// </summary>
	public void Initialize(GachaShopInfo topInfo, GachaShopInfo singleInfo, GachaShopInfo multiInfo)
	{
		ticketButton.SetActive(false);
		payButton.SetActive(true);
		
		StartCoroutine(tLoader.WWWPNGTexture("bn/" + topInfo.resource, false));
		
		if (singleInfo != null && multiInfo != null)
		{
			// 左右
			gachaCountIconLeft.spriteName = "btn_raretext_" + singleInfo.buy_count;
			gachaCountIconRight.spriteName = "btn_raretext_" + multiInfo.buy_count;
			payItemCountLabelLeft.text = singleInfo.price + "個";
			payItemCountLabelRight.text = multiInfo.price + "個";

			oneButton.SetActive(true);
			oneButton.transform.localPosition = LeftButtonPos;
			multiButton.SetActive(true);
			multiButton.transform.localPosition = RightButtonPos;
			changeIsBegginer(singleInfo);
		}
		else if (singleInfo != null)
		{
			// 左のみ
			gachaCountIconLeft.spriteName = "btn_raretext_" + singleInfo.buy_count;
			payItemCountLabelLeft.text = singleInfo.price + "個";
			oneButton.SetActive(true);
			oneButton.transform.localPosition = centerButtonPos;
			multiButton.SetActive(false);
			changeIsBegginer(singleInfo);
			
		}
		else if (multiInfo != null)
		{
			// 右のみ
			gachaCountIconRight.spriteName = "btn_raretext_" + multiInfo.buy_count;
			payItemCountLabelRight.text = multiInfo.price + "個";
			oneButton.SetActive(false);
			multiButton.SetActive(true);
			multiButton.transform.localPosition = centerButtonPos;
			changeIsBegginer(multiInfo);
		}
		else 
		{
			defaultInfo();
		}
	}

	/// <summary>
	/// Shows fixed counts and prices that come from no shop entry, with both buttons side by side
	/// and the normal table.
	/// </summary>
	public void defaultInfo()
	{
		gachaCountIconLeft.spriteName = "btn_raretext_1";
		gachaCountIconRight.spriteName = "btn_raretext_10";
		payItemCountLabelLeft.text = "25個";
		payItemCountLabelRight.text = "250個";

		oneButton.SetActive(true);
		oneButton.transform.localPosition = LeftButtonPos;
		multiButton.SetActive(true);
		multiButton.transform.localPosition = RightButtonPos;
		changeIsBegginer();
	}

	/// <summary>
	/// A positive beginner_start_time selects the beginner table and fills its period text from the
	/// start and end times. Null info, or a start time of 0 or less, selects the normal table.
	/// Exactly one table is left active either way, which Height relies on.
	/// </summary>
	private void changeIsBegginer(GachaShopInfo info = null)
	{
		if(info != null && info.beginner_start_time > 0 &&  info.beginner_start_time > 0)
		{
			// 期間限定表記
			beginnerLimitTime.text = beginnerTimeValueForString(info.beginner_start_time, info.beginner_end_time);
			normalTable.gameObject.SetActive(false);
			begginerTable.gameObject.SetActive(true);
		}
		else {
			normalTable.gameObject.SetActive(true);
			begginerTable.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A missing PAY_ONCE entry makes the press do nothing. A stone count equal to the price is
	/// enough, since only a strictly smaller count counts as a shortage.
	/// </summary>
	public void pushPaySingle()
	{
		MBEDebug.Log("pushPaySingle");
		
		GachaShopInfo info = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_ONCE);
		if (info != null)
		{
			if (GameDataCache.getStoneNum() < info.price)
			{
				// 石不足
				onShortageInfo(info);
			}
			else
			{
				gachaConfirmFunc(info, false, false);
			}
		}
	}
	
	/// <summary>
	/// Follows the same flow as pushPaySingle, using the PAY_MULTI entry.
	/// </summary>
	public void pushPayMulti()
	{
		MBEDebug.Log("pushPayMulti");
		
		GachaShopInfo info = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_MULTI);
		if (info != null)
		{
			if (GameDataCache.getStoneNum() < info.price)
			{
				// 石不足
				onShortageInfo(info);
			}
			else
			{
				gachaConfirmFunc(info, false, false);
			}
		}
	}
	
	public void pushPayTicket()
	{
		MBEDebug.Log("pushPayTicket");
		
		GachaShopInfo info = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.TICKET);
		if (info != null)
		{
			// 所持チケット確認
			int itemNum = GameDataCache.getItemCountByItemList(info.pmndid);
			// Here the price is compared with the owned count of the ticket item pmndid, not with
			// stones.
			if (itemNum < info.price)
			{
				// チケット不足
				onShortageInfo(info);
			}
			else
			{
				gachaConfirmFunc(info, false, false);
			}
		}

	}

	/// <summary>
	/// Chooses the entry like the ticket branch of Initialize but ignores hiddenTicket: the ticket
	/// entry when one is owned, otherwise PAY_ONCE, which is passed on even when null.
	/// </summary>
	public void onPushGachaInfo()
	{
		GachaShopInfo info = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.TICKET);
		
		int itemNum = 0;
		if (info != null)
		{
			itemNum = GameDataCache.getItemCountByItemList(info.pmndid);
		}
		
		if (info != null && itemNum > 0)
		{
			pushGachaInfo(info);
		}
		else
		{
			GachaShopInfo tmpInfo = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_ONCE);
			pushGachaInfo(tmpInfo);
		}
	}
	
	/// <summary>
	/// Uses the same selection as onPushGachaInfo and passes the result to pushGachaOffer.
	/// </summary>
	public void onPushGachaOffer()
	{
		GachaShopInfo info = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.TICKET);
		
		int itemNum = 0;
		if (info != null)
		{
			itemNum = GameDataCache.getItemCountByItemList(info.pmndid);
		}
		
		if (info != null && itemNum > 0)
		{
			pushGachaOffer(info);
		}
		else
		{
			GachaShopInfo tmpInfo = GameDataCache.getShopInfoByType((int)GachaShopInfo.TYPE.PAY_ONCE);
			pushGachaOffer(tmpInfo);
		}
	}
}
