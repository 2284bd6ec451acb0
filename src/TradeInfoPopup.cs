using UnityEngine;

/// <summary>
/// Content of the trade confirmation popup: the product's card and the items the trade takes.
/// </summary>
public class TradeInfoPopup : MonoBehaviour
{
	public class TradeNeedInfo
	{
		public TradeItem item;
		public int needNum;
	}

	[SerializeField] private UILabel productNameLabel;
	[SerializeField] private CardTexture productTexture;
	[SerializeField] private UILabel needLabel;

	/// <summary>
	/// One line a need: the item's name, the number taken and its held count text.
	/// </summary>
	public void Aplly(ulong displayId, TradeNeedInfo[] needs)
	{
		CardMasterParams master;
		GameDataCache.cardMaster.TryGetValue(displayId.ToString(), out master);
		productNameLabel.text = master != null ? master.display_name : string.Empty;
		if (master != null)
		{
			StartCoroutine(productTexture.Load(master.resource, CardTexture.CardType.Battle, true));
		}
		string text = string.Empty;
		foreach (TradeNeedInfo need in needs)
		{
			text += (text.Length > 0 ? "\n" : string.Empty) + need.item.name + " x" + need.needNum + " (" + need.item.countStr + ")";
		}
		needLabel.text = text;
	}
}
