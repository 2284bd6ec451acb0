using UnityEngine;
using System.Collections;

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

	private string productResource;

	/// <summary>
	/// One line a need: the item's name, the number taken and its held count text.
	/// </summary>
	public void Aplly(ulong displayId, TradeNeedInfo[] needs)
	{
		CardMasterParams master;
		GameDataCache.cardMaster.TryGetValue(displayId.ToString(), out master);
		productNameLabel.text = master != null ? master.display_name : string.Empty;
		productResource = master != null ? master.resource : null;
		string text = string.Empty;
		foreach (TradeNeedInfo need in needs)
		{
			text += (text.Length > 0 ? "\n" : string.Empty) + need.item.name + " x" + need.needNum + " (" + need.item.countStr + ")";
		}
		needLabel.text = text;
	}

	// The popup is set while hidden: the product's card picture loads once it is shown (after the picture's own Awake).
	void OnEnable()
	{
		if (productResource != null)
		{
			StartCoroutine(LoadProduct());
		}
	}

	private IEnumerator LoadProduct()
	{
		yield return null;
		yield return StartCoroutine(productTexture.Load(productResource, CardTexture.CardType.Battle, true));
	}
}
