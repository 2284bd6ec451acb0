/*
 * Fills one side of the change window with a card's icon, level, cost, hitpoint, attack and
 * recovery. A null card clears the icon and every label, so the panel shows an empty slot.
 * Otherwise the icon atlas is looked up by the card's resource name through iconAtlasLoader, which
 * must be assigned.
 */
using UnityEngine;


public class CharSelect_ChangeWindow_Character : MonoBehaviour
{

	// 家電用のアイコン
	public IconAtlasLoader iconAtlasLoader;
	
	[SerializeField]
	CharacterIcon icon;

	[SerializeField]
	UILabel LevelLabel;	
	[SerializeField]
	UILabel CostLabel;
	[SerializeField]
	UILabel HPLabel;
	[SerializeField]
	UILabel ATKLabel;
	[SerializeField]
	UILabel HealLabel;
	
	MenuCardParam data;

	public void SetParameter( MenuCardParam inData )
	{
		data = inData;

		if( inData == null )
		{
			icon.setAtlas( null, string.Empty );
			LevelLabel.text = string.Empty;
			CostLabel.text = string.Empty;
			HPLabel.text = string.Empty;
			ATKLabel.text = string.Empty;
			HealLabel.text = string.Empty;
			return;
		}
		
		icon.setAtlas( iconAtlasLoader.AtlasFromCardName(data.resource), data.resource);
		
		LevelLabel.text = data.level.ToString();
		CostLabel.text = data.cost.ToString();
		HPLabel.text = data.hitpoint.ToString();
		ATKLabel.text = data.attack.ToString();
		HealLabel.text = data.recovery.ToString();
	}
}
