/*
 * Fills the detail view from one GachaShopInfo: its name, its explanation, a rate text with one
 * line per rarity weight, and one grid row per listed card. The rows list keeps the created rows
 * so that the next call can remove them first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Detail view of one draw: its text, the weight of each rarity and the cards it may give.
/// </summary>
public class GachaInfo : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel explanationLabel;
	[SerializeField] private UILabel rateLabel;
	[SerializeField] private UIGrid grid;
	[SerializeField] private GameObject cardRowPrefab;

	private List<GameObject> rows = new List<GameObject>();

	public void createInfo(GachaShopInfo info)
	{
		nameLabel.text = info.name;
		explanationLabel.text = info.explanation;
		string rate = string.Empty;
		if (info.rare_weight_list != null)
		{
			foreach (RareWeightData w in info.rare_weight_list)
			{
				// The newline goes only between entries. For example, weights 60 and 40 give two
				// lines with no trailing newline, and a null or empty list leaves the label empty.
				rate += (rate.Length > 0 ? "\n" : string.Empty) + AppDefine.getRarityString((AppDefine.Rarity)w.rare) + " : " + w.weight;
			}
		}
		rateLabel.text = rate;

		// Rows of an earlier draw are replaced.
		foreach (GameObject row in rows)
		{
			// Destroy takes effect at the end of the frame, so the row is unparented first.
			// Otherwise the Reposition below would still lay it out.
			row.transform.parent = null;
			Destroy(row);
		}
		rows.Clear();
		if (info.info_card_list != null)
		{
			foreach (GachaInfoData card in info.info_card_list)
			{
				GameObject row = (GameObject)Instantiate(cardRowPrefab);
				row.transform.parent = grid.transform;
				row.transform.localScale = Vector3.one;
				row.SetActive(true);
				row.GetComponentInChildren<UILabel>().text = AppDefine.getRarityString(card.rare) + " " + card.name;
				rows.Add(row);
			}
		}
		// This runs once, after every row is added, and still runs when the list is null and no
		// rows remain.
		grid.Reposition();
	}
}
