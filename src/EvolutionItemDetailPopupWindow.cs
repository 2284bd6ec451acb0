/*
 * Fills the material detail popup from a card parameter: name, explanation and sub-name come from
 * its master data, and the icon comes from the atlas looked up by resource name, so master must
 * already be set.
 */
using UnityEngine;

/// <summary>
/// 
/// </summary>
public class EvolutionItemDetailPopupWindow : IPopupBase
{
	#region Inspecter variable
	public IconAtlasLoader iconAtlasLoader;
	
	public UILabel nameLabel;
	public UILabel explanationLabel;
	public UILabel getLabel;
	public UISprite iconSprite;
	#endregion
	
	public void setParameter( MenuCardParam menuCardParam )
	{
		nameLabel.text = menuCardParam.master.display_name;
		explanationLabel.text = menuCardParam.master.explanation;
		getLabel.text = menuCardParam.master.sub_name;
		iconSprite.atlas = iconAtlasLoader.AtlasFromCardName( menuCardParam.resource );
		iconSprite.spriteName = menuCardParam.resource + "_iconlist";
	}
}
