using UnityEngine;

/// <summary>
/// One product row of the trade screen. A tap opens the trade popup for it.
/// </summary>
public class TradeInfoObject : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private CardTexture cardTexture;

	private ulong tradeId;
	private TradeProdectItem item;

	public void SetTradeProdectItem(ulong tradeId, TradeProdectItem item)
	{
		this.tradeId = tradeId;
		this.item = item;
	}

	/// <summary>
	/// Draws the product's card from the card master (displayId); an unknown card shows no name.
	/// </summary>
	public void Apply()
	{
		CardMasterParams master;
		GameDataCache.cardMaster.TryGetValue(item.displayId.ToString(), out master);
		nameLabel.text = master != null ? master.display_name : string.Empty;
		if (master != null)
		{
			StartCoroutine(cardTexture.Load(master.resource, CardTexture.CardType.Battle, true));
		}
	}

	public void OnClick()
	{
		if (!Scene.fButtonEnable)
		{
			return;
		}
		Object.FindObjectOfType<TradeScene>().openTradeInfoPopup(tradeId, item);
	}
}
