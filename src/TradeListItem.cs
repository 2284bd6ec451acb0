using UnityEngine;
using System;

/// <summary>
/// One product row of a lab: the reward with its icon and the materials it takes. A tap on the row
/// asks to trade; the detail button shows the first material.
/// </summary>
public class TradeListItem : MonoBehaviour
{
	[SerializeField] private UISprite icon;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel materialLabel;

	public Action<ItemInfo> PushDetailEvent { private get; set; }
	public Action<LaboProduct> PushItemEvent { private get; set; }
	public ItemAtlasLoader _ItemAtlasLoader { private get; set; }
	public IconAtlasLoader _IconAtlasLoader { private get; set; }

	private LaboProduct product;

	/// <summary>
	/// Items take their sprite from the item atlas, anything else the card icon ("_iconlist").
	/// A material line reads "name held/needed".
	/// </summary>
	public void initialize(LaboProduct product)
	{
		this.product = product;
		LaboRewardData reward = product.reward;
		if (reward != null)
		{
			bool isItem = reward.MasterType == "item";
			icon.atlas = isItem ? _ItemAtlasLoader.getAtlas("ItemAtlas") : _IconAtlasLoader.AtlasFromCardName(reward.Resource);
			icon.spriteName = isItem ? reward.Resource : reward.Resource + "_iconlist";
			nameLabel.text = reward.DisplayName + " x" + reward.Count;
		}
		string text = string.Empty;
		if (product.MaterialList != null)
		{
			foreach (LaboMaterial m in product.MaterialList)
			{
				ItemInfo info = GameDataCache.getMaterialInfo(m.materialId);
				text += (text.Length > 0 ? "\n" : string.Empty) + (info != null ? info.master.display_name + " " + GameDataCache.getMaterialCount(m.materialId) : "0") + "/" + m.count;
			}
		}
		materialLabel.text = text;
	}

	public void OnClick()
	{
		if (PushItemEvent != null)
		{
			PushItemEvent(product);
		}
	}

	public void pushDetail()
	{
		if (PushDetailEvent != null && product.MaterialList != null && product.MaterialList.Length > 0)
		{
			ItemInfo info = GameDataCache.getMaterialInfo(product.MaterialList[0].materialId);
			if (info != null)
			{
				PushDetailEvent(info);
			}
		}
	}
}
